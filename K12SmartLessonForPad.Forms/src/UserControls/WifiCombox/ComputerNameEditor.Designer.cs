namespace K12SmartLessonForPad.Forms.UserControls.WifiCombox
{
    partial class ComputerNameEditor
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
            this.dTextbox = new System.Windows.Forms.TextBox();
            this.pb_edit = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pb_edit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // dTextbox
            // 
            this.dTextbox.BackColor = System.Drawing.Color.White;
            this.dTextbox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dTextbox.Font = new System.Drawing.Font("宋体", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dTextbox.Location = new System.Drawing.Point(63, 15);
            this.dTextbox.Name = "dTextbox";
            this.dTextbox.Size = new System.Drawing.Size(200, 21);
            this.dTextbox.TabIndex = 4;
            // 
            // pb_edit
            // 
            this.pb_edit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pb_edit.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.bianji;
            this.pb_edit.Location = new System.Drawing.Point(299, 17);
            this.pb_edit.Name = "pb_edit";
            this.pb_edit.Size = new System.Drawing.Size(16, 16);
            this.pb_edit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_edit.TabIndex = 2;
            this.pb_edit.TabStop = false;
            this.pb_edit.Click += new System.EventHandler(this.pb_edit_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.banji;
            this.pictureBox1.Location = new System.Drawing.Point(18, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // ComputerNameEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dTextbox);
            this.Controls.Add(this.pb_edit);
            this.Controls.Add(this.pictureBox1);
            this.Name = "ComputerNameEditor";
            this.Size = new System.Drawing.Size(327, 50);
            ((System.ComponentModel.ISupportInitialize)(this.pb_edit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pb_edit;
        private System.Windows.Forms.TextBox dTextbox;
    }
}
