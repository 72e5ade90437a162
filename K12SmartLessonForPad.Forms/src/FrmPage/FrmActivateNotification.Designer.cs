namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmActivateNotification
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmActivateNotification));
            this.dskpnlUpdate = new DSkin.Controls.DSkinPanel();
            this.dsklblNewVersion = new DSkin.Controls.DSkinLabel();
            this.dskPicIcon = new DSkin.Controls.DSkinPictureBox();
            this.btnIgnore = new DSkin.Controls.DSkinButton();
            this.btnActivate = new DSkin.Controls.DSkinButton();
            this.dSkinPanel2 = new DSkin.Controls.DSkinPanel();
            this.dskbtn_Close = new DSkin.Controls.DSkinButton();
            this.dSkinLabel1 = new DSkin.Controls.DSkinLabel();
            this.dSkinPanel = new DSkin.Controls.DSkinPanel();
            this.lbStep = new DSkin.Controls.DSkinLabel();
            this.pbImage = new DSkin.Controls.DSkinPictureBox();
            this.dSkinLabel2 = new DSkin.Controls.DSkinLabel();
            this.pbClose = new System.Windows.Forms.PictureBox();
            this.dskpnlUpdate.SuspendLayout();
            this.dSkinPanel2.SuspendLayout();
            this.dSkinPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).BeginInit();
            this.SuspendLayout();
            // 
            // dskpnlUpdate
            // 
            this.dskpnlUpdate.BackColor = System.Drawing.Color.White;
            this.dskpnlUpdate.Controls.Add(this.dsklblNewVersion);
            this.dskpnlUpdate.Controls.Add(this.dskPicIcon);
            this.dskpnlUpdate.Controls.Add(this.btnIgnore);
            this.dskpnlUpdate.Controls.Add(this.btnActivate);
            this.dskpnlUpdate.Location = new System.Drawing.Point(0, 0);
            this.dskpnlUpdate.Name = "dskpnlUpdate";
            this.dskpnlUpdate.RightBottom = ((System.Drawing.Image)(resources.GetObject("dskpnlUpdate.RightBottom")));
            this.dskpnlUpdate.Size = new System.Drawing.Size(200, 100);
            this.dskpnlUpdate.TabIndex = 0;
            // 
            // dsklblNewVersion
            // 
            this.dsklblNewVersion.AutoSize = false;
            this.dsklblNewVersion.Font = new System.Drawing.Font("微软雅黑", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dsklblNewVersion.ForeColor = System.Drawing.Color.Gray;
            this.dsklblNewVersion.Location = new System.Drawing.Point(0, 285);
            this.dsklblNewVersion.Name = "dsklblNewVersion";
            this.dsklblNewVersion.Size = new System.Drawing.Size(526, 25);
            this.dsklblNewVersion.TabIndex = 14;
            this.dsklblNewVersion.Text = "软件未激活将无法使用答题功能，请立即激活";
            this.dsklblNewVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dskPicIcon
            // 
            this.dskPicIcon.BackColor = System.Drawing.Color.White;
            this.dskPicIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.dskPicIcon.Image = null;
            this.dskPicIcon.Images = null;
            this.dskPicIcon.Location = new System.Drawing.Point(77, 74);
            this.dskPicIcon.Name = "dskPicIcon";
            this.dskPicIcon.Size = new System.Drawing.Size(388, 194);
            this.dskPicIcon.TabIndex = 13;
            this.dskPicIcon.Text = "dSkinPictureBox1";
            // 
            // btnIgnore
            // 
            this.btnIgnore.AdaptImage = true;
            this.btnIgnore.BaseColor = System.Drawing.Color.White;
            this.btnIgnore.ButtonBorderColor = System.Drawing.Color.Gray;
            this.btnIgnore.ButtonBorderWidth = 1;
            this.btnIgnore.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnIgnore.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnIgnore.ForeColor = System.Drawing.Color.Black;
            this.btnIgnore.HoverColor = System.Drawing.Color.Empty;
            this.btnIgnore.HoverImage = null;
            this.btnIgnore.IsPureColor = true;
            this.btnIgnore.Location = new System.Drawing.Point(101, 346);
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.NormalImage = null;
            this.btnIgnore.PressColor = System.Drawing.Color.Empty;
            this.btnIgnore.PressedImage = null;
            this.btnIgnore.Radius = 10;
            this.btnIgnore.ShowButtonBorder = true;
            this.btnIgnore.Size = new System.Drawing.Size(140, 40);
            this.btnIgnore.TabIndex = 12;
            this.btnIgnore.Text = "不再提醒";
            this.btnIgnore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnIgnore.TextPadding = 0;
            // 
            // btnActivate
            // 
            this.btnActivate.AdaptImage = true;
            this.btnActivate.BaseColor = System.Drawing.Color.FromArgb(0, 122, 255);
            this.btnActivate.ButtonBorderColor = System.Drawing.Color.FromArgb(0, 122, 255);
            this.btnActivate.ButtonBorderWidth = 1;
            this.btnActivate.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnActivate.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnActivate.ForeColor = System.Drawing.Color.White;
            this.btnActivate.HoverColor = System.Drawing.Color.Empty;
            this.btnActivate.HoverImage = null;
            this.btnActivate.IsPureColor = true;
            this.btnActivate.Location = new System.Drawing.Point(288, 346);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.NormalImage = null;
            this.btnActivate.PressColor = System.Drawing.Color.Empty;
            this.btnActivate.PressedImage = null;
            this.btnActivate.Radius = 10;
            this.btnActivate.ShowButtonBorder = true;
            this.btnActivate.Size = new System.Drawing.Size(140, 40);
            this.btnActivate.TabIndex = 4;
            this.btnActivate.Text = "立即激活";
            this.btnActivate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnActivate.TextPadding = 0;
            // 
            // dSkinPanel2
            // 
            this.dSkinPanel2.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.dSkinPanel2.Borders.BottomColor = System.Drawing.Color.LightGray;
            this.dSkinPanel2.Controls.Add(this.dskbtn_Close);
            this.dSkinPanel2.Controls.Add(this.dSkinLabel1);
            this.dSkinPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.dSkinPanel2.Location = new System.Drawing.Point(0, 0);
            this.dSkinPanel2.Name = "dSkinPanel2";
            this.dSkinPanel2.RightBottom = ((System.Drawing.Image)(resources.GetObject("dSkinPanel2.RightBottom")));
            this.dSkinPanel2.Size = new System.Drawing.Size(526, 34);
            this.dSkinPanel2.TabIndex = 0;
            this.dSkinPanel2.Text = "dSkinPanel2";
            // 
            // dskbtn_Close
            // 
            this.dskbtn_Close.AdaptImage = true;
            this.dskbtn_Close.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.dskbtn_Close.BaseColor = System.Drawing.Color.Transparent;
            this.dskbtn_Close.ButtonBorderColor = System.Drawing.Color.Gray;
            this.dskbtn_Close.ButtonBorderWidth = 1;
            this.dskbtn_Close.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dskbtn_Close.HoverColor = System.Drawing.Color.Empty;
            this.dskbtn_Close.HoverImage = null;
            this.dskbtn_Close.IsPureColor = true;
            this.dskbtn_Close.Location = new System.Drawing.Point(491, 3);
            this.dskbtn_Close.Name = "dskbtn_Close";
            this.dskbtn_Close.NormalImage = null;
            this.dskbtn_Close.PressColor = System.Drawing.Color.Empty;
            this.dskbtn_Close.PressedImage = null;
            this.dskbtn_Close.Radius = 10;
            this.dskbtn_Close.ShowButtonBorder = false;
            this.dskbtn_Close.Size = new System.Drawing.Size(28, 28);
            this.dskbtn_Close.TabIndex = 1;
            this.dskbtn_Close.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dskbtn_Close.TextPadding = 0;
            // 
            // dSkinLabel1
            // 
            this.dSkinLabel1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dSkinLabel1.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.dSkinLabel1.Location = new System.Drawing.Point(210, 7);
            this.dSkinLabel1.Name = "dSkinLabel1";
            this.dSkinLabel1.Size = new System.Drawing.Size(123, 24);
            this.dSkinLabel1.TabIndex = 0;
            this.dSkinLabel1.Text = "软件未激活提醒";
            // 
            // dSkinPanel
            // 
            this.dSkinPanel.BackColor = System.Drawing.Color.White;
            this.dSkinPanel.Controls.Add(this.lbStep);
            this.dSkinPanel.Controls.Add(this.pbImage);
            this.dSkinPanel.Location = new System.Drawing.Point(0, 50);
            this.dSkinPanel.Name = "dSkinPanel";
            this.dSkinPanel.RightBottom = ((System.Drawing.Image)(resources.GetObject("dSkinPanel.RightBottom")));
            this.dSkinPanel.Size = new System.Drawing.Size(426, 310);
            this.dSkinPanel.TabIndex = 1;
            this.dSkinPanel.Text = "dSkinPanel1";
            // 
            // lbStep
            // 
            this.lbStep.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbStep.ForeColor = System.Drawing.Color.Gray;
            this.lbStep.Location = new System.Drawing.Point(19, 13);
            this.lbStep.Name = "lbStep";
            this.lbStep.Size = new System.Drawing.Size(114, 22);
            this.lbStep.TabIndex = 15;
            this.lbStep.Text = "软件未激活提醒";
            // 
            // pbImage
            // 
            this.pbImage.BackColor = System.Drawing.Color.White;
            this.pbImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbImage.Image = null;
            this.pbImage.Images = null;
            this.pbImage.Location = new System.Drawing.Point(19, 53);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(388, 194);
            this.pbImage.TabIndex = 14;
            this.pbImage.Text = "dSkinPictureBox1";
            // 
            // dSkinLabel2
            // 
            this.dSkinLabel2.Font = new System.Drawing.Font("微软雅黑", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dSkinLabel2.ForeColor = System.Drawing.Color.White;
            this.dSkinLabel2.Location = new System.Drawing.Point(0, 11);
            this.dSkinLabel2.Name = "dSkinLabel2";
            this.dSkinLabel2.Size = new System.Drawing.Size(426, 34);
            this.dSkinLabel2.TabIndex = 2;
            this.dSkinLabel2.Text = "软件未激活提醒";
            this.dSkinLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbClose
            // 
            this.pbClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pbClose.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.close;
            this.pbClose.Location = new System.Drawing.Point(390, 14);
            this.pbClose.Name = "pbClose";
            this.pbClose.Size = new System.Drawing.Size(25, 25);
            this.pbClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbClose.TabIndex = 3;
            this.pbClose.TabStop = false;
            this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
            // 
            // FrmActivateNotification
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(82, 167, 251);
            this.ClientSize = new System.Drawing.Size(426, 360);
            this.Controls.Add(this.pbClose);
            this.Controls.Add(this.dSkinLabel2);
            this.Controls.Add(this.dSkinPanel);
            this.Name = "FrmActivateNotification";
            this.Radius = 10;
            this.ShowInTaskbar = false;
            this.ShowShadow = true;
            this.ShowSystemButtons = false;
            this.Text = "";
            this.dskpnlUpdate.ResumeLayout(false);
            this.dSkinPanel2.ResumeLayout(false);
            this.dSkinPanel2.PerformLayout();
            this.dSkinPanel.ResumeLayout(false);
            this.dSkinPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DSkin.Controls.DSkinPanel dskpnlUpdate;
        private DSkin.Controls.DSkinLabel dsklblNewVersion;
        private DSkin.Controls.DSkinPictureBox dskPicIcon;
        private DSkin.Controls.DSkinButton btnIgnore;
        private DSkin.Controls.DSkinButton btnActivate;
        private DSkin.Controls.DSkinPanel dSkinPanel2;
        private DSkin.Controls.DSkinButton dskbtn_Close;
        private DSkin.Controls.DSkinLabel dSkinLabel1;
        private DSkin.Controls.DSkinPanel dSkinPanel;
        private DSkin.Controls.DSkinLabel dSkinLabel2;
        private System.Windows.Forms.PictureBox pbClose;
        private DSkin.Controls.DSkinPictureBox pbImage;
        private DSkin.Controls.DSkinLabel lbStep;
    }
}
