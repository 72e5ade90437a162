namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmPowerPoint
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPowerPoint));
            this.axEDOffice_PowerPoint = new AxEDOfficeLib.AxEDOffice();
            ((System.ComponentModel.ISupportInitialize)(this.axEDOffice_PowerPoint)).BeginInit();
            this.SuspendLayout();
            // 
            // axEDOffice_PowerPoint
            // 
            this.axEDOffice_PowerPoint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axEDOffice_PowerPoint.Enabled = true;
            this.axEDOffice_PowerPoint.Location = new System.Drawing.Point(0, 0);
            this.axEDOffice_PowerPoint.Name = "axEDOffice_PowerPoint";
            this.axEDOffice_PowerPoint.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axEDOffice_PowerPoint.OcxState")));
            this.axEDOffice_PowerPoint.Size = new System.Drawing.Size(956, 697);
            this.axEDOffice_PowerPoint.TabIndex = 0;
            // 
            // FrmPowerPoint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(956, 697);
            this.Controls.Add(this.axEDOffice_PowerPoint);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmPowerPoint";
            this.ShowInTaskbar = false;
            this.Text = "FrmPowerPoint";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPowerPoint_FormClosed);
            this.Load += new System.EventHandler(this.FrmPowerPoint_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axEDOffice_PowerPoint)).EndInit();
            this.ResumeLayout(false);

        }

        private AxEDOfficeLib.AxEDOffice axEDOffice_PowerPoint;
    }
}
