/*
 * Shows a small borderless progress form in the lower right corner of the primary screen while
 * decompression runs. Progress comes from DecompressProgressEventModel on the event bus; each
 * event is applied on the UI thread, and one with NeedClose set closes the form. The subscription
 * made in the constructor is removed when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmDecompressProgress : BaseCommandForm, IEventHandler<DecompressProgressEventModel>
    {
        public FrmDecompressProgress()
        {
            InitializeComponent();
            EventBusManager.Instance.Subscribe<DecompressProgressEventModel>(this);
            Load += FrmDecompressProgress_Load;
            FormClosing += FrmDecompressProgress_FormClosing;
        }

        private void FrmDecompressProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            EventBusManager.Instance.Unsubscribe<DecompressProgressEventModel>(this);
        }

        private void FrmDecompressProgress_Load(object sender, EventArgs e)
        {
            Rectangle rt = Screen.PrimaryScreen.WorkingArea;
            // Right edge aligned, bottom 70 pixels up, e.g. a 1920 by 1040 working area gives Left
            // 1508 and Top 904.
            Left = rt.Width - Width;
            Top = rt.Height - Height - 70;
            Label tip = new Label();
            tip.Text = "正在解压...";
            tip.AutoSize = true;
            tip.Font = new Font("微软雅黑", 12f);
            this.Controls.Add(tip);
            // The label sits 3 pixels above the bar.
            tip.Location = new Point(progressBar1.Location.X, progressBar1.Location.Y - tip.Height - 3);
        }

        public DecompressProgressEventModel EventHandle(DecompressProgressEventModel evt)
        {
            Invoke(new Action(() =>
            {
                if (evt.NeedClose)
                {
                    Close();
                }

                // Maximum is set before Value, since a ProgressBar rejects a value above its
                // current maximum.
                if (evt.TotalCount != progressBar1.Maximum)
                {
                    progressBar1.Maximum = evt.TotalCount;
                }

                progressBar1.Value = evt.CurrentCount;
            }));
            return evt;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.progressBar1.Location = new System.Drawing.Point(13, 38);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(4);
            this.progressBar1.Maximum = 61;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(386, 15);
            this.progressBar1.TabIndex = 1;
            // 
            // FrmDecompressProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 66);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmDecompressProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
