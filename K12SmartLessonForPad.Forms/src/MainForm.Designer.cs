namespace K12SmartLessonForPad.Forms
{
    partial class MainForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.pnl_Container = new System.Windows.Forms.Panel();
            this.lbl_DateTime = new System.Windows.Forms.Label();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.lb_IP = new System.Windows.Forms.Label();
            this.panel_Content = new System.Windows.Forms.Panel();
            this.btn_FrmMore = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btn_FrmClose = new System.Windows.Forms.Button();
            this.baseInfoControl = new K12SmartLessonForPad.Forms.UserControls.BaseInfoControl();
            this.btn_FrmMin = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnl_Container
            // 
            this.pnl_Container.Location = new System.Drawing.Point(552, 70);
            this.pnl_Container.Margin = new System.Windows.Forms.Padding(4);
            this.pnl_Container.Name = "pnl_Container";
            this.pnl_Container.Size = new System.Drawing.Size(325, 325);
            this.pnl_Container.TabIndex = 2;
            // 
            // lbl_DateTime
            // 
            this.lbl_DateTime.AutoSize = true;
            this.lbl_DateTime.Location = new System.Drawing.Point(435, 578);
            this.lbl_DateTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_DateTime.Name = "lbl_DateTime";
            this.lbl_DateTime.Size = new System.Drawing.Size(0, 15);
            this.lbl_DateTime.TabIndex = 5;
            this.lbl_DateTime.Visible = false;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "教师端";
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // lb_IP
            // 
            this.lb_IP.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lb_IP.Location = new System.Drawing.Point(615, 579);
            this.lb_IP.Name = "lb_IP";
            this.lb_IP.Size = new System.Drawing.Size(200, 17);
            this.lb_IP.TabIndex = 12;
            this.lb_IP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel_Content
            // 
            this.panel_Content.Location = new System.Drawing.Point(428, 395);
            this.panel_Content.Name = "panel_Content";
            this.panel_Content.Size = new System.Drawing.Size(573, 167);
            this.panel_Content.TabIndex = 13;
            // 
            // btn_FrmMore
            // 
            this.btn_FrmMore.BackgroundImage = global::K12SmartLessonForPad.Forms.Properties.Resources.gengduo;
            this.btn_FrmMore.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btn_FrmMore.FlatAppearance.BorderSize = 0;
            this.btn_FrmMore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_FrmMore.Location = new System.Drawing.Point(890, 12);
            this.btn_FrmMore.Name = "btn_FrmMore";
            this.btn_FrmMore.Size = new System.Drawing.Size(30, 25);
            this.btn_FrmMore.TabIndex = 11;
            this.btn_FrmMore.UseVisualStyleBackColor = true;
            this.btn_FrmMore.Click += new System.EventHandler(this.btn_FrmMore_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.dengluchahua;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(428, 620);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
            // 
            // btn_FrmClose
            // 
            this.btn_FrmClose.BackgroundImage = global::K12SmartLessonForPad.Forms.Properties.Resources.ic_close_1x;
            this.btn_FrmClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btn_FrmClose.FlatAppearance.BorderSize = 0;
            this.btn_FrmClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btn_FrmClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_FrmClose.Location = new System.Drawing.Point(952, 13);
            this.btn_FrmClose.Margin = new System.Windows.Forms.Padding(4);
            this.btn_FrmClose.Name = "btn_FrmClose";
            this.btn_FrmClose.Size = new System.Drawing.Size(30, 25);
            this.btn_FrmClose.TabIndex = 0;
            this.btn_FrmClose.UseVisualStyleBackColor = true;
            this.btn_FrmClose.Click += new System.EventHandler(this.btn_FrmClose_Click);
            // 
            // baseInfoControl
            // 
            this.baseInfoControl.Location = new System.Drawing.Point(597, 558);
            this.baseInfoControl.Name = "baseInfoControl";
            this.baseInfoControl.Size = new System.Drawing.Size(249, 25);
            this.baseInfoControl.TabIndex = 14;
            this.baseInfoControl.Visible = false;
            // 
            // btn_FrmMin
            // 
            this.btn_FrmMin.BackgroundImage = global::K12SmartLessonForPad.Forms.Properties.Resources.ic_minimize_1x;
            this.btn_FrmMin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btn_FrmMin.FlatAppearance.BorderSize = 0;
            this.btn_FrmMin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_FrmMin.Location = new System.Drawing.Point(921, 12);
            this.btn_FrmMin.Margin = new System.Windows.Forms.Padding(4);
            this.btn_FrmMin.Name = "btn_FrmMin";
            this.btn_FrmMin.Size = new System.Drawing.Size(30, 25);
            this.btn_FrmMin.TabIndex = 15;
            this.btn_FrmMin.UseVisualStyleBackColor = true;
            this.btn_FrmMin.Click += new System.EventHandler(this.btn_FrmMin_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(1000, 620);
            this.Controls.Add(this.btn_FrmMin);
            this.Controls.Add(this.baseInfoControl);
            this.Controls.Add(this.panel_Content);
            this.Controls.Add(this.lb_IP);
            this.Controls.Add(this.btn_FrmMore);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lbl_DateTime);
            this.Controls.Add(this.pnl_Container);
            this.Controls.Add(this.btn_FrmClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "K12智慧课堂PC服务端";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btn_FrmClose;
        private System.Windows.Forms.Panel pnl_Container;
        private System.Windows.Forms.Label lbl_DateTime;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btn_FrmMore;
        private System.Windows.Forms.Label lb_IP;
        private System.Windows.Forms.Panel panel_Content;
        private UserControls.BaseInfoControl baseInfoControl;
        private System.Windows.Forms.Button btn_FrmMin;
    }
}
