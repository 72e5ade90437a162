using System.ComponentModel;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmMediaPlayer
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
       
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnl_VideoPlay = new System.Windows.Forms.Panel();
            this.lb_Name = new System.Windows.Forms.Label();
            this.pb_audio = new System.Windows.Forms.PictureBox();
            this.pnl_VideoPlay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_audio)).BeginInit();
            this.SuspendLayout();
            // 
            // pnl_VideoPlay
            // 
            this.pnl_VideoPlay.Controls.Add(this.lb_Name);
            this.pnl_VideoPlay.Controls.Add(this.pb_audio);
            this.pnl_VideoPlay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_VideoPlay.Location = new System.Drawing.Point(0, 0);
            this.pnl_VideoPlay.Margin = new System.Windows.Forms.Padding(4);
            this.pnl_VideoPlay.Name = "pnl_VideoPlay";
            this.pnl_VideoPlay.Size = new System.Drawing.Size(1321, 729);
            this.pnl_VideoPlay.TabIndex = 0;
            // 
            // lb_Name
            // 
            this.lb_Name.AutoSize = true;
            this.lb_Name.Location = new System.Drawing.Point(393, 483);
            this.lb_Name.Name = "lb_Name";
            this.lb_Name.Size = new System.Drawing.Size(55, 15);
            this.lb_Name.TabIndex = 1;
            this.lb_Name.Text = "label1";
            this.lb_Name.Visible = false;
            // 
            // pb_audio
            // 
            this.pb_audio.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.icon_mp3_playing;
            this.pb_audio.Location = new System.Drawing.Point(358, 202);
            this.pb_audio.Name = "pb_audio";
            this.pb_audio.Size = new System.Drawing.Size(200, 260);
            this.pb_audio.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_audio.TabIndex = 0;
            this.pb_audio.TabStop = false;
            this.pb_audio.Visible = false;
            // 
            // FrmMediaPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(1321, 729);
            this.Controls.Add(this.pnl_VideoPlay);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FrmMediaPlayer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FrmMediaPlayer";
            this.Load += new System.EventHandler(this.FrmMediaPlayer_Load);
            this.pnl_VideoPlay.ResumeLayout(false);
            this.pnl_VideoPlay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_audio)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Panel pnl_VideoPlay;
        private PictureBox pb_audio;
        private Label lb_Name;
    }
}
