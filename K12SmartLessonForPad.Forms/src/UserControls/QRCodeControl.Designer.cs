namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class QRCodeControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pb_QRCode;
        private System.Windows.Forms.Label lb_tip;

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
            this.pb_QRCode = new System.Windows.Forms.PictureBox();
            this.lb_tip = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pb_QRCode)).BeginInit();
            this.SuspendLayout();
            // 
            // pb_QRCode
            // 
            this.pb_QRCode.Location = new System.Drawing.Point(32, 10);
            this.pb_QRCode.Name = "pb_QRCode";
            this.pb_QRCode.Size = new System.Drawing.Size(260, 260);
            this.pb_QRCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pb_QRCode.TabIndex = 0;
            this.pb_QRCode.TabStop = false;
            // 
            // lb_tip
            // 
            this.lb_tip.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lb_tip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lb_tip.Location = new System.Drawing.Point(0, 280);
            this.lb_tip.Name = "lb_tip";
            this.lb_tip.Size = new System.Drawing.Size(325, 35);
            this.lb_tip.TabIndex = 1;
            this.lb_tip.Text = "请使用平板扫描二维码连接";
            this.lb_tip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // QRCodeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lb_tip);
            this.Controls.Add(this.pb_QRCode);
            this.Name = "QRCodeControl";
            this.Size = new System.Drawing.Size(325, 325);
            ((System.ComponentModel.ISupportInitialize)(this.pb_QRCode)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
