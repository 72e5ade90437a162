namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class AdapterRushToStudentReadyControl
    {
        private System.Windows.Forms.Label lblCountDown;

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AdapterRushToStudentReadyControl";
            this.Size = new System.Drawing.Size(573, 469);
            this.ResumeLayout(false);
        }
    }
}
