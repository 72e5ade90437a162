/*
 * Builds a picture-definition setting when the control loads and saves the user's choice. The load
 * handler reads the stored value from CustomerSettingManager, creates a header and three radio
 * buttons stacked 30 pixels apart, checks the button that matches the stored value, and only then
 * adds them all to the control. Each button carries its value in Tag (2, 3 or 4), and one shared
 * handler writes that value back whenever a button becomes checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Manager;
using DSkin.Controls;
using K12SmartLessonForPad.Utility;
using FluentMigrator.Runner;

namespace K12SmartLessonForPad.Forms.UserControls.Settings
{
    public class WordSettingControl : DSkinUserControl
    {

        
        public WordSettingControl()
        {
            InitializeComponent();
            this.Load += OfficeSettingControl_Load;
        }

        private void OfficeSettingControl_Load(object sender, EventArgs e)
        {
            int wordDefinitionType = CustomerSettingManager.GetWordDefinitionType();
            DSkinLabel headerL = CreateHeader(new Point(25,10));
            DSkinRadioButton sd = CreateRadio("标清",new Point(25,35),2);
            DSkinRadioButton hd = CreateRadio("高清", new Point(25, 65), 3);
            DSkinRadioButton fhd = CreateRadio("超清", new Point(25, 95), 4);
            // Only 3 and 4 have their own cases, so a stored 2 or any other number, such as 5,
            // falls to the default and checks the first button (tag 2). The CheckedChanged handler
            // is attached in CreateRadio before this point, so setting Checked here can also write
            // that value back.
            switch (wordDefinitionType)
            {
                case 3:hd.Checked = true;break;
                case 4:fhd.Checked = true; break;
                default: sd.Checked = true; break;
            }
            this.Controls.Add(headerL);
            this.Controls.Add(sd);
            this.Controls.Add(hd);
            this.Controls.Add(fhd);
        }

        /// <summary>
        /// The tag is the integer that gets persisted when this button is chosen.
        /// </summary>
        private DSkinRadioButton CreateRadio(string text,Point location,int tag)
        {
            DSkinRadioButton button = new DSkinRadioButton
            {
                Text = text,
                Location = location,
                ForeColor = Color.FromArgb(51, 51, 51),
                Font = new Font("微软雅黑", 11f),
            };
            button.CheckedChanged += MixRadio_CheckedChanged;
            button.CheckRectColor = Color.FromArgb(51, 51, 51);
            button.CheckFlagColor = Color.FromArgb(98, 180, 251);
            button.CheckRectBackColorNormal = Color.White;
            button.CheckRectBackColorHighLight = Color.White;
            button.CheckRectBackColorPressed = Color.White;
            button.CheckRectWidth = 18;
            button.Tag = tag;
            return button;
        }

        private DSkinLabel CreateHeader(Point location)
        {
            DSkinLabel headerL = new DSkinLabel
            {
                Text = "投屏图片清晰度",
                Font = new Font("微软雅黑", 11f, FontStyle.Bold),
                Location = location,
            };
            return headerL;
        }

        private void MixRadio_CheckedChanged(object sender, EventArgs e)
        {
            DSkinRadioButton button = sender as DSkinRadioButton;
            // The handler runs for the button being unchecked as well as the one being checked, so
            // this test saves only the newly selected button's value.
            if (button.Checked)
            {
                // Tag round-trips through a string, so 3 becomes "3" and then 3 again.
                CustomerSettingManager.SetWordDefinitionType(int.Parse(button.Tag.ToString()));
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
            // components stays null unless designer code creates components, and in that case only
            // the base disposal runs.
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
