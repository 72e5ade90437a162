namespace K12SmartLessonForPad.Forms.UserControls
{
    partial class ConnectSettingControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lb_className;
        private System.Windows.Forms.Label lb_network;
        private WifiCombox.ComputerNameEditor computerNameEditor;
        private WifiCombox.WifiCombox wifiCombox;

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
            this.lb_className = new System.Windows.Forms.Label();
            this.lb_network = new System.Windows.Forms.Label();
            this.computerNameEditor = new K12SmartLessonForPad.Forms.UserControls.WifiCombox.ComputerNameEditor();
            this.wifiCombox = new K12SmartLessonForPad.Forms.UserControls.WifiCombox.WifiCombox();
            this.SuspendLayout();
            // 
            // lb_className
            // 
            this.lb_className.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lb_className.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lb_className.Location = new System.Drawing.Point(23, 20);
            this.lb_className.Name = "lb_className";
            this.lb_className.Size = new System.Drawing.Size(95, 50);
            this.lb_className.TabIndex = 0;
            this.lb_className.Text = "班级名称";
            this.lb_className.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // computerNameEditor
            // 
            this.computerNameEditor.Location = new System.Drawing.Point(123, 20);
            this.computerNameEditor.Name = "computerNameEditor";
            this.computerNameEditor.Size = new System.Drawing.Size(327, 50);
            this.computerNameEditor.TabIndex = 1;
            // 
            // lb_network
            // 
            this.lb_network.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.lb_network.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lb_network.Location = new System.Drawing.Point(23, 90);
            this.lb_network.Name = "lb_network";
            this.lb_network.Size = new System.Drawing.Size(95, 50);
            this.lb_network.TabIndex = 2;
            this.lb_network.Text = "选择网络";
            this.lb_network.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // wifiCombox
            // 
            this.wifiCombox.Location = new System.Drawing.Point(123, 90);
            this.wifiCombox.Name = "wifiCombox";
            this.wifiCombox.Size = new System.Drawing.Size(327, 50);
            this.wifiCombox.TabIndex = 3;
            // 
            // ConnectSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.wifiCombox);
            this.Controls.Add(this.lb_network);
            this.Controls.Add(this.computerNameEditor);
            this.Controls.Add(this.lb_className);
            this.Name = "ConnectSettingControl";
            this.Size = new System.Drawing.Size(573, 167);
            this.ResumeLayout(false);
        }
    }
}
