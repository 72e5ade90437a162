namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class ClassroomSummaryControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lbSchoolName;
        private System.Windows.Forms.Label lbClassName;
        private System.Windows.Forms.Label lbborder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbSubmitText;
        private System.Windows.Forms.Label lbUnsubmitText;
        private System.Windows.Forms.Label lbTotalCount;
        private System.Windows.Forms.Label lbSubmit;
        private System.Windows.Forms.Label lbUnSubmit;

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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lbSchoolName = new System.Windows.Forms.Label();
            this.lbClassName = new System.Windows.Forms.Label();
            this.lbborder = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lbSubmitText = new System.Windows.Forms.Label();
            this.lbUnsubmitText = new System.Windows.Forms.Label();
            this.lbTotalCount = new System.Windows.Forms.Label();
            this.lbSubmit = new System.Windows.Forms.Label();
            this.lbUnSubmit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.classroomicon;
            this.pictureBox1.Location = new System.Drawing.Point(22, 28);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(60, 60);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lbSchoolName
            // 
            this.lbSchoolName.AutoSize = true;
            this.lbSchoolName.Font = new System.Drawing.Font("微软雅黑", 32F);
            this.lbSchoolName.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.lbSchoolName.Location = new System.Drawing.Point(96, 24);
            this.lbSchoolName.Name = "lbSchoolName";
            this.lbSchoolName.Size = new System.Drawing.Size(354, 70);
            this.lbSchoolName.TabIndex = 1;
            this.lbSchoolName.Text = "示例中学";
            this.lbSchoolName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbClassName
            // 
            this.lbClassName.AutoSize = true;
            this.lbClassName.Font = new System.Drawing.Font("微软雅黑", 22F);
            this.lbClassName.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lbClassName.Location = new System.Drawing.Point(96, 100);
            this.lbClassName.Name = "lbClassName";
            this.lbClassName.Size = new System.Drawing.Size(251, 48);
            this.lbClassName.TabIndex = 2;
            this.lbClassName.Text = "初一年级(1)班";
            // 
            // lbborder
            // 
            this.lbborder.BackColor = System.Drawing.Color.FromArgb(229, 229, 229);
            this.lbborder.Location = new System.Drawing.Point(6, 156);
            this.lbborder.Name = "lbborder";
            this.lbborder.Size = new System.Drawing.Size(844, 1);
            this.lbborder.TabIndex = 3;
            this.lbborder.Text = "label1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 18F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.label1.Location = new System.Drawing.Point(104, 180);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 30);
            this.label1.TabIndex = 4;
            this.label1.Text = "总人数";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbSubmitText
            // 
            this.lbSubmitText.AutoSize = true;
            this.lbSubmitText.Font = new System.Drawing.Font("宋体", 18F);
            this.lbSubmitText.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.lbSubmitText.Location = new System.Drawing.Point(374, 180);
            this.lbSubmitText.Name = "lbSubmitText";
            this.lbSubmitText.Size = new System.Drawing.Size(163, 30);
            this.lbSubmitText.TabIndex = 5;
            this.lbSubmitText.Text = "已提交人数";
            this.lbSubmitText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbUnsubmitText
            // 
            this.lbUnsubmitText.AutoSize = true;
            this.lbUnsubmitText.Font = new System.Drawing.Font("宋体", 18F);
            this.lbUnsubmitText.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.lbUnsubmitText.Location = new System.Drawing.Point(656, 180);
            this.lbUnsubmitText.Name = "lbUnsubmitText";
            this.lbUnsubmitText.Size = new System.Drawing.Size(103, 30);
            this.lbUnsubmitText.TabIndex = 6;
            this.lbUnsubmitText.Text = "未提交";
            this.lbUnsubmitText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbTotalCount
            // 
            this.lbTotalCount.AutoSize = true;
            this.lbTotalCount.Font = new System.Drawing.Font("微软雅黑", 32F);
            this.lbTotalCount.ForeColor = System.Drawing.Color.FromArgb(98, 180, 251);
            this.lbTotalCount.Location = new System.Drawing.Point(114, 214);
            this.lbTotalCount.Name = "lbTotalCount";
            this.lbTotalCount.Size = new System.Drawing.Size(94, 70);
            this.lbTotalCount.TabIndex = 7;
            this.lbTotalCount.Text = "50";
            this.lbTotalCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbSubmit
            // 
            this.lbSubmit.AutoSize = true;
            this.lbSubmit.Font = new System.Drawing.Font("微软雅黑", 32F);
            this.lbSubmit.ForeColor = System.Drawing.Color.FromArgb(98, 180, 251);
            this.lbSubmit.Location = new System.Drawing.Point(409, 214);
            this.lbSubmit.Name = "lbSubmit";
            this.lbSubmit.Size = new System.Drawing.Size(94, 70);
            this.lbSubmit.TabIndex = 8;
            this.lbSubmit.Text = "50";
            this.lbSubmit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbUnSubmit
            // 
            this.lbUnSubmit.AutoSize = true;
            this.lbUnSubmit.Font = new System.Drawing.Font("微软雅黑", 32F);
            this.lbUnSubmit.ForeColor = System.Drawing.Color.FromArgb(98, 180, 251);
            this.lbUnSubmit.Location = new System.Drawing.Point(684, 214);
            this.lbUnSubmit.Name = "lbUnSubmit";
            this.lbUnSubmit.Size = new System.Drawing.Size(94, 70);
            this.lbUnSubmit.TabIndex = 9;
            this.lbUnSubmit.Text = "50";
            this.lbUnSubmit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ClassroomSummaryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lbUnSubmit);
            this.Controls.Add(this.lbSubmit);
            this.Controls.Add(this.lbTotalCount);
            this.Controls.Add(this.lbUnsubmitText);
            this.Controls.Add(this.lbSubmitText);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbborder);
            this.Controls.Add(this.lbClassName);
            this.Controls.Add(this.lbSchoolName);
            this.Controls.Add(this.pictureBox1);
            this.Name = "ClassroomSummaryControl";
            this.Size = new System.Drawing.Size(844, 280);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
