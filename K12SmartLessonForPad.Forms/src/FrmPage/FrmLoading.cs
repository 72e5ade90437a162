/*
 * Shows a borderless, top-most loading box. The header passed to the constructor becomes the
 * caption on Load, and a DSkin progress indicator is then created, centered in the white panel and
 * started. Clicking the close image closes the form.
 */
using K12SmartLessonForPad.Forms.Properties;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmLoading : DSkin.Forms.DSkinForm
    {
        /// <summary>
        /// Caption text, held until Load because the label is filled there.
        /// </summary>
        private string mHeader;

        public FrmLoading(string header)
        {
            InitializeComponent();
            this.mHeader = header;
            Load += FrmLoading_Load;
        }

        private void FrmLoading_Load(object sender, EventArgs e)
        {
            label1.Text = mHeader;
            var indicator = new DSkin.Controls.DSkinProgressIndicator();
            indicator.Width = 80;
            indicator.Height = 80;
            // Centered horizontally by the form width, which equals the panel's 340px width, and
            // vertically within the panel: ((340-80)/2, (190-80)/2) = (130, 55).
            indicator.Location = new Point((this.Width - indicator.Width) / 2, (this.dSkinPanel.Height - indicator.Height) / 2);
            indicator.Start();
            this.dSkinPanel.Controls.Add(indicator);
        }

        private void PictureBox2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }

    partial class FrmLoading
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DSkin.Controls.DSkinPanel dSkinPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox2;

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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLoading));
            this.dSkinPanel = new DSkin.Controls.DSkinPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // dSkinPanel
            // 
            this.dSkinPanel.BackColor = System.Drawing.Color.White;
            this.dSkinPanel.Location = new System.Drawing.Point(0, 50);
            this.dSkinPanel.Name = "dSkinPanel";
            this.dSkinPanel.RightBottom = ((System.Drawing.Image)(resources.GetObject("dSkinPanel.RightBottom")));
            this.dSkinPanel.Size = new System.Drawing.Size(340, 190);
            this.dSkinPanel.TabIndex = 1;
            this.dSkinPanel.Text = "dSkinPanel1";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("微软雅黑", 13.5F);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(56, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(221, 30);
            this.label1.TabIndex = 3;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.close;
            this.pictureBox2.Location = new System.Drawing.Point(307, 15);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(19, 19);
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.PictureBox2_Click);
            // 
            // FrmLoading
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(82)))), ((int)(((byte)(167)))), ((int)(((byte)(251)))));
            this.ClientSize = new System.Drawing.Size(340, 240);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.dSkinPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmLoading";
            this.ShowSystemButtons = false;
            this.Text = "";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


    }
}
