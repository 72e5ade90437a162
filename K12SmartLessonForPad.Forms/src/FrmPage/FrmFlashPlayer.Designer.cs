using System.ComponentModel;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmFlashPlayer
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
            this.wbr_FlashPlay = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // wbr_FlashPlay
            // 
            this.wbr_FlashPlay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbr_FlashPlay.Location = new System.Drawing.Point(0, 0);
            this.wbr_FlashPlay.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbr_FlashPlay.Name = "wbr_FlashPlay";
            this.wbr_FlashPlay.ScrollBarsEnabled = false;
            this.wbr_FlashPlay.Size = new System.Drawing.Size(886, 490);
            this.wbr_FlashPlay.TabIndex = 0;
            // 
            // FrmFlashPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(886, 490);
            this.Controls.Add(this.wbr_FlashPlay);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmFlashPlayer";
            this.ShowInTaskbar = false;
            this.Text = "FrmFlashPlayer";
            this.Load += new System.EventHandler(this.FrmFlashPlayer_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private WebBrowser wbr_FlashPlay;
    }
}
