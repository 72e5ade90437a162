namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmExhibitionLiving
    {
        private System.ComponentModel.IContainer components = null;
        private K12SmartLessonForPad.Forms.UserControls.LivingImage livingImage;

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
            this.components = new System.ComponentModel.Container();
            this.livingImage = new K12SmartLessonForPad.Forms.UserControls.LivingImage(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.livingImage)).BeginInit();
            this.SuspendLayout();
            // 
            // livingImage
            // 
            this.livingImage.BackColor = System.Drawing.SystemColors.Desktop;
            this.livingImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.livingImage.LiveLoadTime = new System.DateTime(((long)(0)));
            this.livingImage.LiveTime = new System.DateTime(((long)(0)));
            this.livingImage.Location = new System.Drawing.Point(0, 0);
            this.livingImage.Margin = new System.Windows.Forms.Padding(4);
            this.livingImage.Name = "livingImage";
            this.livingImage.Size = new System.Drawing.Size(808, 621);
            this.livingImage.TabIndex = 0;
            this.livingImage.TabStop = false;
            // 
            // FrmExhibitionLiving
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(808, 621);
            this.Controls.Add(this.livingImage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FrmExhibitionLiving";
            this.ShowInTaskbar = false;
            this.Text = "FrmExhibitionLiving";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmExhibitionLiving_FormClosed);
            this.Load += new System.EventHandler(this.FrmExhibitionLiving_Load);
            ((System.ComponentModel.ISupportInitialize)(this.livingImage)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
