namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class MorePopupList
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.dSkinPanel = new DSkin.Controls.DSkinPanel();
            this.SuspendLayout();
            // 
            // dSkinPanel
            // 
            this.dSkinPanel.BackColor = System.Drawing.Color.White;
            this.dSkinPanel.Borders.AllColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(193)))), ((int)(((byte)(193)))));
            this.dSkinPanel.Borders.AllWidth = 1;
            this.dSkinPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dSkinPanel.Location = new System.Drawing.Point(0, 0);
            this.dSkinPanel.Name = "dSkinPanel";
            this.dSkinPanel.Size = new System.Drawing.Size(130, 216);
            this.dSkinPanel.TabIndex = 0;
            // 
            // MorePopupList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(130, 216);
            this.Controls.Add(this.dSkinPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MorePopupList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        private DSkin.Controls.DSkinPanel dSkinPanel;
    }
}
