#pragma warning disable 1591

namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmStudentListAnswer
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer = new System.Windows.Forms.Timer(components);
            PanelHeader = new System.Windows.Forms.Panel();
            headerClassNameLabel = new DSkin.Controls.DSkinHtmlLabel();
            headerDescriptionPanel = new System.Windows.Forms.Panel();
            headerSubmittedNumberLabel = new System.Windows.Forms.Label();
            headerUnsubmittedNumberLabel = new System.Windows.Forms.Label();
            headerTimeCountLabel1 = new System.Windows.Forms.Label();
            PanelBody = new System.Windows.Forms.Panel();
            StudentListBox = new UserControls.StudentListBox(components);
            PanelHeader.SuspendLayout();
            headerDescriptionPanel.SuspendLayout();
            PanelBody.SuspendLayout();
            SuspendLayout();
            // 
            // PanelHeader
            // 
            PanelHeader.BackColor = System.Drawing.Color.Transparent;
            PanelHeader.Controls.Add(headerClassNameLabel);
            PanelHeader.Controls.Add(headerDescriptionPanel);
            PanelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            PanelHeader.Location = new System.Drawing.Point(0, 0);
            PanelHeader.Name = "PanelHeader";
            PanelHeader.Size = new System.Drawing.Size(1813, 220);
            PanelHeader.TabIndex = 0;
            // 
            // headerClassNameLabel
            // 
            headerClassNameLabel.AutoSize = false;
            headerClassNameLabel.BaseStylesheet = null;
            headerClassNameLabel.Font = new System.Drawing.Font("微软雅黑", 30F, System.Drawing.FontStyle.Bold);
            headerClassNameLabel.Location = new System.Drawing.Point(4, 0);
            headerClassNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            headerClassNameLabel.Name = "headerClassNameLabel";
            headerClassNameLabel.Size = new System.Drawing.Size(1813, 130);
            headerClassNameLabel.TabIndex = 4;
            headerClassNameLabel.Text = "班级";
            // 
            // headerDescriptionPanel
            // 
            headerDescriptionPanel.BackColor = System.Drawing.Color.FromArgb(30, 255, 204, 0);
            headerDescriptionPanel.Controls.Add(headerSubmittedNumberLabel);
            headerDescriptionPanel.Controls.Add(headerUnsubmittedNumberLabel);
            headerDescriptionPanel.Controls.Add(headerTimeCountLabel1);
            headerDescriptionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            headerDescriptionPanel.Location = new System.Drawing.Point(0, 130);
            headerDescriptionPanel.Name = "headerDescriptionPanel";
            headerDescriptionPanel.Size = new System.Drawing.Size(1813, 90);
            headerDescriptionPanel.TabIndex = 3;
            // 
            // headerSubmittedNumberLabel
            // 
            headerSubmittedNumberLabel.AutoSize = true;
            headerSubmittedNumberLabel.BackColor = System.Drawing.Color.Transparent;
            headerSubmittedNumberLabel.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            headerSubmittedNumberLabel.ForeColor = System.Drawing.Color.FromArgb(255, 149, 0);
            headerSubmittedNumberLabel.Location = new System.Drawing.Point(698, 20);
            headerSubmittedNumberLabel.Name = "headerSubmittedNumberLabel";
            headerSubmittedNumberLabel.Size = new System.Drawing.Size(303, 50);
            headerSubmittedNumberLabel.TabIndex = 1;
            headerSubmittedNumberLabel.Text = "已提交人数:";
            // 
            // headerUnsubmittedNumberLabel
            // 
            headerUnsubmittedNumberLabel.AutoSize = true;
            headerUnsubmittedNumberLabel.BackColor = System.Drawing.Color.Transparent;
            headerUnsubmittedNumberLabel.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            headerUnsubmittedNumberLabel.ForeColor = System.Drawing.Color.FromArgb(255, 149, 0);
            headerUnsubmittedNumberLabel.Location = new System.Drawing.Point(1146, 20);
            headerUnsubmittedNumberLabel.Name = "headerUnsubmittedNumberLabel";
            headerUnsubmittedNumberLabel.Size = new System.Drawing.Size(303, 50);
            headerUnsubmittedNumberLabel.TabIndex = 2;
            headerUnsubmittedNumberLabel.Text = "未提交人数:";
            // 
            // headerTimeCountLabel1
            // 
            headerTimeCountLabel1.AutoSize = true;
            headerTimeCountLabel1.BackColor = System.Drawing.Color.Transparent;
            headerTimeCountLabel1.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb(255, 149, 0);
            headerTimeCountLabel1.Location = new System.Drawing.Point(269, 20);
            headerTimeCountLabel1.Name = "headerTimeCountLabel1";
            headerTimeCountLabel1.Size = new System.Drawing.Size(150, 50);
            headerTimeCountLabel1.TabIndex = 0;
            headerTimeCountLabel1.Text = "计时:";
            // 
            // PanelBody
            // 
            PanelBody.BackColor = System.Drawing.Color.White;
            PanelBody.Controls.Add(StudentListBox);
            PanelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            PanelBody.Location = new System.Drawing.Point(0, 220);
            PanelBody.Name = "PanelBody";
            PanelBody.Size = new System.Drawing.Size(1813, 740);
            PanelBody.TabIndex = 1;
            // 
            // StudentListBox
            // 
            StudentListBox.columnCount = 8;
            StudentListBox.ColumnCount = 2;
            StudentListBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            StudentListBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            StudentListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            StudentListBox.LabelFontSize = 20;
            StudentListBox.Location = new System.Drawing.Point(0, 0);
            StudentListBox.Name = "StudentListBox";
            StudentListBox.RowCount = 2;
            StudentListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            StudentListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            StudentListBox.ShowDisconnected = false;
            StudentListBox.Size = new System.Drawing.Size(1813, 740);
            StudentListBox.TabIndex = 0;
            // 
            // FrmStudentListAnswer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(1813, 960);
            Controls.Add(PanelBody);
            Controls.Add(PanelHeader);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Margin = new System.Windows.Forms.Padding(4);
            Name = "FrmStudentListAnswer";
            ShowInTaskbar = false;
            Text = "FrmStudentListAnswer";
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            FormClosing += FrmStudentListAnswer_FormClosing;
            PanelHeader.ResumeLayout(false);
            headerDescriptionPanel.ResumeLayout(false);
            headerDescriptionPanel.PerformLayout();
            PanelBody.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Panel PanelHeader;
        private System.Windows.Forms.Label headerTimeCountLabel1;
        private System.Windows.Forms.Panel PanelBody;
        private UserControls.StudentListBox StudentListBox;
        private System.Windows.Forms.Label headerSubmittedNumberLabel;
        private System.Windows.Forms.Label headerUnsubmittedNumberLabel;
        private System.Windows.Forms.Panel headerDescriptionPanel;
        private DSkin.Controls.DSkinHtmlLabel headerClassNameLabel;
    }
}
