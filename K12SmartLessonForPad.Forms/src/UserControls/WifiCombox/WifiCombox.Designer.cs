namespace K12SmartLessonForPad.Forms.UserControls.WifiCombox
{
    partial class WifiCombox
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.BtnDisplay = new DSkin.Controls.DSkinButton();
            this.SuspendLayout();
            // 
            // BtnDisplay
            // 
            this.BtnDisplay.AdaptImage = true;
            this.BtnDisplay.BaseColor = System.Drawing.Color.White;
            this.BtnDisplay.ButtonBorderColor = System.Drawing.Color.Gray;
            this.BtnDisplay.ButtonBorderWidth = 0;
            this.BtnDisplay.DialogResult = System.Windows.Forms.DialogResult.None;
            this.BtnDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnDisplay.DuiBackgroundRender.BorderWidth = 0;
            this.BtnDisplay.HoverColor = System.Drawing.Color.Empty;
            this.BtnDisplay.HoverImage = null;
            this.BtnDisplay.IsPureColor = true;
            this.BtnDisplay.Location = new System.Drawing.Point(0, 0);
            this.BtnDisplay.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BtnDisplay.Name = "BtnDisplay";
            this.BtnDisplay.NormalImage = null;
            this.BtnDisplay.PressColor = System.Drawing.Color.Empty;
            this.BtnDisplay.PressedImage = null;
            this.BtnDisplay.Radius = 0;
            this.BtnDisplay.ShowButtonBorder = true;
            this.BtnDisplay.Size = new System.Drawing.Size(327, 50);
            this.BtnDisplay.TabIndex = 2;
            this.BtnDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.BtnDisplay.TextPadding = 0;
            this.BtnDisplay.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BtnDisplay_MouseUp);
            // 
            // WifiCombox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.BtnDisplay);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WifiCombox";
            this.Size = new System.Drawing.Size(327, 50);
            this.ResumeLayout(false);

        }

        #endregion

        private DSkin.Controls.DSkinButton BtnDisplay;

    }
}
