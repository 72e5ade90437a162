namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmRushtoStudent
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerSecond = new System.Windows.Forms.Timer(this.components);
            this.panelReady = new System.Windows.Forms.Panel();
            this.panelRush = new System.Windows.Forms.Panel();
            this.lblProgress = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.timerCountDown = new System.Windows.Forms.Timer(this.components);
            this.panelStudent = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.panelReady.SuspendLayout();
            this.panelRush.SuspendLayout();
            this.panelStudent.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerSecond
            // 
            this.timerSecond.Interval = 1000;
            this.timerSecond.Tick += new System.EventHandler(this.timerSecond_Tick);
            // 
            // panelReady
            // 
            this.panelReady.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelReady.Location = new System.Drawing.Point(0, 0);
            this.panelReady.Margin = new System.Windows.Forms.Padding(4);
            this.panelReady.Name = "panelReady";
            this.panelReady.Size = new System.Drawing.Size(1365, 960);
            this.panelReady.TabIndex = 2;
            // 
            // panelRush
            // 
            this.panelRush.Controls.Add(this.lblProgress);
            this.panelRush.Controls.Add(this.lblTime);
            this.panelRush.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRush.Location = new System.Drawing.Point(0, 0);
            this.panelRush.Margin = new System.Windows.Forms.Padding(4);
            this.panelRush.Name = "panelRush";
            this.panelRush.Size = new System.Drawing.Size(1365, 960);
            this.panelRush.TabIndex = 4;
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.Font = new System.Drawing.Font("Microsoft YaHei UI", 34F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblProgress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.lblProgress.Location = new System.Drawing.Point(497, 345);
            this.lblProgress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(245, 45);
            this.lblProgress.TabIndex = 3;
            this.lblProgress.Text = "抢答人数：1/3";
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            this.lblTime.Font = new System.Drawing.Font("Microsoft YaHei UI", 90F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(180)))), ((int)(((byte)(251)))));
            this.lblTime.Location = new System.Drawing.Point(425, 405);
            this.lblTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(470, 194);
            this.lblTime.TabIndex = 2;
            this.lblTime.Text = "00:00";
            // 
            // timerCountDown
            // 
            this.timerCountDown.Interval = 1000;
            this.timerCountDown.Tick += new System.EventHandler(this.timerCountDown_Tick);
            // 
            // panelStudent
            // 
            this.panelStudent.BackColor = System.Drawing.SystemColors.Control;
            this.panelStudent.Controls.Add(this.lblTitle);
            this.panelStudent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelStudent.Location = new System.Drawing.Point(0, 0);
            this.panelStudent.Margin = new System.Windows.Forms.Padding(4);
            this.panelStudent.Name = "panelStudent";
            this.panelStudent.Size = new System.Drawing.Size(1365, 960);
            this.panelStudent.TabIndex = 4;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(136)))), ((int)(((byte)(136)))));
            this.lblTitle.Location = new System.Drawing.Point(556, 215);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(263, 36);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "以下学生抢答成功";
            // 
            // FrmRushtoStudent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1365, 960);
            this.Controls.Add(this.panelStudent);
            this.Controls.Add(this.panelReady);
            this.Controls.Add(this.panelRush);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FrmRushtoStudent";
            this.Text = "FrmRushtoStudent";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FrmRushtoStudent_Load);
            this.panelReady.ResumeLayout(false);
            this.panelReady.PerformLayout();
            this.panelRush.ResumeLayout(false);
            this.panelRush.PerformLayout();
            this.panelStudent.ResumeLayout(false);
            this.panelStudent.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.Timer timerSecond;
        private System.Windows.Forms.Panel panelReady;
        private System.Windows.Forms.Panel panelRush;
        private System.Windows.Forms.Label lblTime;
        public System.Windows.Forms.Timer timerCountDown;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Panel panelStudent;
        private System.Windows.Forms.Label lblTitle;
    }
}
