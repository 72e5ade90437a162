namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class NetworkFailControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pb_fail;
        private System.Windows.Forms.Label lb_title;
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
            this.pb_fail = new System.Windows.Forms.PictureBox();
            this.lb_title = new System.Windows.Forms.Label();
            this.lb_tip = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pb_fail)).BeginInit();
            this.SuspendLayout();
            // 
            // pb_fail
            // 
            this.pb_fail.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.fail;
            this.pb_fail.Location = new System.Drawing.Point(102, 50);
            this.pb_fail.Name = "pb_fail";
            this.pb_fail.Size = new System.Drawing.Size(120, 120);
            this.pb_fail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pb_fail.TabIndex = 0;
            this.pb_fail.TabStop = false;
            // 
            // lb_title
            // 
            this.lb_title.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.lb_title.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lb_title.Location = new System.Drawing.Point(0, 190);
            this.lb_title.Name = "lb_title";
            this.lb_title.Size = new System.Drawing.Size(325, 35);
            this.lb_title.TabIndex = 1;
            this.lb_title.Text = "网络连接失败";
            this.lb_title.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lb_tip
            // 
            this.lb_tip.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lb_tip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lb_tip.Location = new System.Drawing.Point(0, 230);
            this.lb_tip.Name = "lb_tip";
            this.lb_tip.Size = new System.Drawing.Size(325, 50);
            this.lb_tip.TabIndex = 2;
            this.lb_tip.Text = "请检查网络连接，网络恢复后重新选择网络";
            this.lb_tip.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // NetworkFailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lb_tip);
            this.Controls.Add(this.lb_title);
            this.Controls.Add(this.pb_fail);
            this.Name = "NetworkFailControl";
            this.Size = new System.Drawing.Size(325, 325);
            ((System.ComponentModel.ISupportInitialize)(this.pb_fail)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
