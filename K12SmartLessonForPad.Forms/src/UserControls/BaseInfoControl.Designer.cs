namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class BaseInfoControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lb_icon;
        private System.Windows.Forms.Label lb_txt;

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
            this.lb_icon = new System.Windows.Forms.Label();
            this.lb_txt = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lb_icon
            // 
            this.lb_icon.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_icon.ForeColor = System.Drawing.Color.Lime;
            this.lb_icon.Location = new System.Drawing.Point(0, 0);
            this.lb_icon.Name = "lb_icon";
            this.lb_icon.Size = new System.Drawing.Size(30, 25);
            this.lb_icon.TabIndex = 0;
            this.lb_icon.Text = "●";
            this.lb_icon.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lb_txt
            // 
            this.lb_txt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lb_txt.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lb_txt.Location = new System.Drawing.Point(30, 0);
            this.lb_txt.Name = "lb_txt";
            this.lb_txt.Size = new System.Drawing.Size(337, 25);
            this.lb_txt.TabIndex = 1;
            this.lb_txt.Text = "基站名:1111111 频道号:11";
            this.lb_txt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BaseInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lb_txt);
            this.Controls.Add(this.lb_icon);
            this.Name = "BaseInfoControl";
            this.Size = new System.Drawing.Size(367, 25);
            this.ResumeLayout(false);
        }
    }
}
