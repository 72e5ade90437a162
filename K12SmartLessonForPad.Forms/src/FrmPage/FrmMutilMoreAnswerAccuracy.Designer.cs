using System;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.UserControls;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmMutilMoreAnswerAccuracy
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel panelBody;
        private int count { get; set; } = 100 ;

        /// <summary>
        /// 列数
        /// </summary>
        private int columnCount { get; set; } = 8;

        /// <summary>
        /// 行数
        /// </summary>
        private int rowCount
        {
            get
            {
                int mod = count % columnCount;
                int row = 0;
                if(mod > 0)
                {
                    row = count / columnCount + 1;
                }
                else
                {
                    row = count / columnCount;
                }
                return row + 1;
            }
        }

        private TableLayoutPanel layoutPanel;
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
            this.panelBody = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBody.Location = new System.Drawing.Point(0, 0);
            this.panelBody.Name = "panelBody";
            this.panelBody.Size = new System.Drawing.Size(616, 566);
            this.panelBody.TabIndex = 0;
            // 
            // FrmMutilMoreAnswerAccuracy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 566);
            this.Controls.Add(this.panelBody);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MutilMoreAnswerAccuracyForm";
            this.ShowInTaskbar = false;
            this.Text = "MutilMoreAnswerAccuracyForm";
            this.Load += new System.EventHandler(this.MutilMoreAnswerAccuracyForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
