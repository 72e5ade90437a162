namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class ConnectSuccInfoControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pb_success;
        private System.Windows.Forms.Label lb_title;
        private System.Windows.Forms.Label lb_hostname;
        private System.Windows.Forms.Label lb_teacher;
        private System.Windows.Forms.Label lb_class;
        private DSkin.Controls.DSkinButton btn_Logout;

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
            this.pb_success = new System.Windows.Forms.PictureBox();
            this.lb_title = new System.Windows.Forms.Label();
            this.lb_hostname = new System.Windows.Forms.Label();
            this.lb_teacher = new System.Windows.Forms.Label();
            this.lb_class = new System.Windows.Forms.Label();
            this.btn_Logout = new DSkin.Controls.DSkinButton();
            ((System.ComponentModel.ISupportInitialize)(this.pb_success)).BeginInit();
            this.SuspendLayout();
            // 
            // pb_success
            // 
            this.pb_success.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.success;
            this.pb_success.Location = new System.Drawing.Point(40, 25);
            this.pb_success.Name = "pb_success";
            this.pb_success.Size = new System.Drawing.Size(40, 40);
            this.pb_success.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pb_success.TabIndex = 0;
            this.pb_success.TabStop = false;
            // 
            // lb_title
            // 
            this.lb_title.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.lb_title.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lb_title.Location = new System.Drawing.Point(90, 25);
            this.lb_title.Name = "lb_title";
            this.lb_title.Size = new System.Drawing.Size(280, 40);
            this.lb_title.TabIndex = 1;
            this.lb_title.Text = "教师端已连接";
            this.lb_title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lb_hostname
            // 
            this.lb_hostname.AutoEllipsis = true;
            this.lb_hostname.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lb_hostname.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lb_hostname.Location = new System.Drawing.Point(90, 70);
            this.lb_hostname.Name = "lb_hostname";
            this.lb_hostname.Size = new System.Drawing.Size(280, 25);
            this.lb_hostname.TabIndex = 2;
            this.lb_hostname.Text = "当前网络：";
            this.lb_hostname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lb_teacher
            // 
            this.lb_teacher.AutoEllipsis = true;
            this.lb_teacher.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lb_teacher.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lb_teacher.Location = new System.Drawing.Point(90, 98);
            this.lb_teacher.Name = "lb_teacher";
            this.lb_teacher.Size = new System.Drawing.Size(280, 25);
            this.lb_teacher.TabIndex = 3;
            this.lb_teacher.Text = "授课教师：";
            this.lb_teacher.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lb_class
            // 
            this.lb_class.AutoEllipsis = true;
            this.lb_class.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lb_class.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lb_class.Location = new System.Drawing.Point(90, 126);
            this.lb_class.Name = "lb_class";
            this.lb_class.Size = new System.Drawing.Size(280, 25);
            this.lb_class.TabIndex = 4;
            this.lb_class.Text = "班级：";
            this.lb_class.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btn_Logout
            // 
            this.btn_Logout.BaseColor = System.Drawing.Color.White;
            this.btn_Logout.ButtonBorderColor = System.Drawing.Color.Gray;
            this.btn_Logout.ButtonBorderWidth = 1;
            this.btn_Logout.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.btn_Logout.ForeColor = System.Drawing.Color.Black;
            this.btn_Logout.IsPureColor = true;
            this.btn_Logout.Location = new System.Drawing.Point(393, 61);
            this.btn_Logout.Name = "btn_Logout";
            this.btn_Logout.Radius = 40;
            this.btn_Logout.Size = new System.Drawing.Size(140, 45);
            this.btn_Logout.TabIndex = 5;
            this.btn_Logout.Text = "断开连接";
            this.btn_Logout.TextInnerPadding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.btn_Logout.Click += new System.EventHandler(this.btn_Logout_Click);
            // 
            // ConnectSuccInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btn_Logout);
            this.Controls.Add(this.lb_class);
            this.Controls.Add(this.lb_teacher);
            this.Controls.Add(this.lb_hostname);
            this.Controls.Add(this.lb_title);
            this.Controls.Add(this.pb_success);
            this.Name = "ConnectSuccInfoControl";
            this.Size = new System.Drawing.Size(573, 167);
            ((System.ComponentModel.ISupportInitialize)(this.pb_success)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
