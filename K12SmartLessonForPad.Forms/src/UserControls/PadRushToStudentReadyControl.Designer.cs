namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class PadRushToStudentReadyControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pb_wenan;
        private System.Windows.Forms.Label lblCountDown;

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
            this.pb_wenan = new System.Windows.Forms.PictureBox();
            this.lblCountDown = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pb_wenan)).BeginInit();
            this.SuspendLayout();
            // 
            // pb_wenan
            // 
            this.pb_wenan.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.wenan;
            this.pb_wenan.Location = new System.Drawing.Point(0, 0);
            this.pb_wenan.Name = "pb_wenan";
            this.pb_wenan.Size = new System.Drawing.Size(393, 195);
            this.pb_wenan.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_wenan.TabIndex = 0;
            this.pb_wenan.TabStop = false;
            // 
            // lblCountDown
            // 
            this.lblCountDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 240F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCountDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(180)))), ((int)(((byte)(251)))));
            this.lblCountDown.Location = new System.Drawing.Point(0, 195);
            this.lblCountDown.Name = "lblCountDown";
            this.lblCountDown.Size = new System.Drawing.Size(393, 373);
            this.lblCountDown.TabIndex = 1;
            this.lblCountDown.Text = "3";
            this.lblCountDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PadRushToStudentReadyControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblCountDown);
            this.Controls.Add(this.pb_wenan);
            this.Name = "PadRushToStudentReadyControl";
            this.Size = new System.Drawing.Size(393, 568);
            ((System.ComponentModel.ISupportInitialize)(this.pb_wenan)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
