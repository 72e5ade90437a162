namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmStudentListLogin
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
            this.headerClassNameLabel = new System.Windows.Forms.Label();
            this.headerOnlineNumberLabel = new System.Windows.Forms.Label();
            this.headerTotalNumberLabel = new System.Windows.Forms.Label();
            this.studentListPanel = new System.Windows.Forms.Panel();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.headerOfflineNumberLabel = new System.Windows.Forms.Label();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerClassNameLabel
            // 
            this.headerClassNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.headerClassNameLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerClassNameLabel.Font = new System.Drawing.Font("微软雅黑", 30F, System.Drawing.FontStyle.Bold);
            this.headerClassNameLabel.Location = new System.Drawing.Point(0, 0);
            this.headerClassNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.headerClassNameLabel.Name = "headerClassNameLabel";
            this.headerClassNameLabel.Size = new System.Drawing.Size(1813, 120);
            this.headerClassNameLabel.TabIndex = 0;
            this.headerClassNameLabel.Text = "班级";
            this.headerClassNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // headerOnlineNumberLabel
            // 
            this.headerOnlineNumberLabel.AutoSize = true;
            this.headerOnlineNumberLabel.BackColor = System.Drawing.Color.Transparent;
            this.headerOnlineNumberLabel.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.headerOnlineNumberLabel.ForeColor = System.Drawing.Color.FromArgb(255, 149, 0);
            this.headerOnlineNumberLabel.Location = new System.Drawing.Point(726, 20);
            this.headerOnlineNumberLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.headerOnlineNumberLabel.Name = "headerOnlineNumberLabel";
            this.headerOnlineNumberLabel.Size = new System.Drawing.Size(252, 50);
            this.headerOnlineNumberLabel.TabIndex = 1;
            this.headerOnlineNumberLabel.Text = "在线人数:";
            this.headerOnlineNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerTotalNumberLabel
            // 
            this.headerTotalNumberLabel.AutoSize = true;
            this.headerTotalNumberLabel.BackColor = System.Drawing.Color.Transparent;
            this.headerTotalNumberLabel.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.headerTotalNumberLabel.ForeColor = System.Drawing.Color.FromArgb(255, 149, 0);
            this.headerTotalNumberLabel.Location = new System.Drawing.Point(403, 20);
            this.headerTotalNumberLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.headerTotalNumberLabel.Name = "headerTotalNumberLabel";
            this.headerTotalNumberLabel.Size = new System.Drawing.Size(201, 50);
            this.headerTotalNumberLabel.TabIndex = 2;
            this.headerTotalNumberLabel.Text = "总人数:";
            this.headerTotalNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // studentListPanel
            // 
            this.studentListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.studentListPanel.Location = new System.Drawing.Point(0, 210);
            this.studentListPanel.Name = "studentListPanel";
            this.studentListPanel.Size = new System.Drawing.Size(1813, 750);
            this.studentListPanel.TabIndex = 2;
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.Color.FromArgb(30, 255, 204, 0);
            this.headerPanel.Controls.Add(this.headerOfflineNumberLabel);
            this.headerPanel.Controls.Add(this.headerTotalNumberLabel);
            this.headerPanel.Controls.Add(this.headerOnlineNumberLabel);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 120);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(1813, 90);
            this.headerPanel.TabIndex = 1;
            // 
            // headerOfflineNumberLabel
            // 
            this.headerOfflineNumberLabel.AutoSize = true;
            this.headerOfflineNumberLabel.BackColor = System.Drawing.Color.Transparent;
            this.headerOfflineNumberLabel.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.headerOfflineNumberLabel.ForeColor = System.Drawing.Color.FromArgb(255, 149, 0);
            this.headerOfflineNumberLabel.Location = new System.Drawing.Point(1103, 20);
            this.headerOfflineNumberLabel.Name = "headerOfflineNumberLabel";
            this.headerOfflineNumberLabel.Size = new System.Drawing.Size(252, 50);
            this.headerOfflineNumberLabel.TabIndex = 3;
            this.headerOfflineNumberLabel.Text = "离线人数:";
            this.headerOfflineNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FrmStudentListLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1813, 960);
            this.Controls.Add(this.studentListPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.headerClassNameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmStudentListLogin";
            this.Text = "FrmStudentListLogin";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmStudentListLogin_FormClosing);
            this.Load += new System.EventHandler(this.FrmStudentListLogin_Load);
            this.SizeChanged += new System.EventHandler(this.FrmStudentListLogin_SizeChanged);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label headerClassNameLabel;
        private System.Windows.Forms.Label headerTotalNumberLabel;
        private System.Windows.Forms.Label headerOnlineNumberLabel;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Label headerOfflineNumberLabel;
        private System.Windows.Forms.Panel studentListPanel;
    }
}
