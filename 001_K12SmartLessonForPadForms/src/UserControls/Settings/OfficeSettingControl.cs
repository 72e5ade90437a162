using System;
using System.Drawing;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Manager;
using DSkin.Controls;

namespace K12SmartLessonForPad.Forms.UserControls.Settings
{
    /// <summary>
    /// 设置页“Office使用方式”：1 微软Office，2 微软Office和WPS Office，3 Office显示正常但Pad长时间无法显示时使用。
    /// 选中即保存。
    /// </summary>
    public class OfficeSettingControl : DSkinUserControl
    {
        public OfficeSettingControl()
        {
            InitializeComponent();
            this.Load += OfficeSettingControl_Load;
        }

        private void OfficeSettingControl_Load(object sender, EventArgs e)
        {
            int officeUsageType = CustomerSettingManager.GetOfficeUsageType();
            DSkinLabel headerL = new DSkinLabel
            {
                Text = "Office使用方式",
                Font = new Font("微软雅黑", 11f, FontStyle.Bold),
                Location = new Point(25, 10),
                AutoSize = true,
            };
            DSkinRadioButton office = CreateRadio("使用微软Office（推荐）", new Point(25, 35), 1);
            DSkinRadioButton wps = CreateRadio("使用微软Office和WPS Office", new Point(25, 65), 2);
            DSkinRadioButton viewer = CreateRadio("Office显示正常但Pad长时间无法显示时使用", new Point(25, 95), 3);
            switch (officeUsageType)
            {
                case 2: wps.Checked = true; break;
                case 3: viewer.Checked = true; break;
                default: office.Checked = true; break;
            }
            // 初始选中之后才挂事件，打开设置页不会重复保存
            office.CheckedChanged += Radio_CheckedChanged;
            wps.CheckedChanged += Radio_CheckedChanged;
            viewer.CheckedChanged += Radio_CheckedChanged;
            this.Controls.Add(headerL);
            this.Controls.Add(office);
            this.Controls.Add(wps);
            this.Controls.Add(viewer);
        }

        private DSkinRadioButton CreateRadio(string text, Point location, int tag)
        {
            DSkinRadioButton button = new DSkinRadioButton
            {
                Text = text,
                Location = location,
                AutoSize = true,
                ForeColor = Color.FromArgb(51, 51, 51),
                Font = new Font("微软雅黑", 11f),
            };
            button.CheckRectColor = Color.FromArgb(51, 51, 51);
            button.CheckFlagColor = Color.FromArgb(98, 180, 251);
            button.CheckRectBackColorNormal = Color.White;
            button.CheckRectBackColorHighLight = Color.White;
            button.CheckRectBackColorPressed = Color.White;
            button.CheckRectWidth = 18;
            button.Tag = tag;
            return button;
        }

        private void Radio_CheckedChanged(object sender, EventArgs e)
        {
            DSkinRadioButton button = sender as DSkinRadioButton;
            if (button.Checked)
            {
                CustomerSettingManager.SetOfficeUsageType((int)button.Tag);
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OfficeSettingControl
            // 
            this.BackColor = Color.White;
            this.Name = "OfficeSettingControl";
            this.Size = new Size(426, 214);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
