/*
 * Activation-code input made of a rounded bordered button drawn as a frame, with a borderless text
 * box inset inside it. Text changes are re-raised through a parameterless TextChanged event,
 * clicks on the frame move focus to the text box, and size changes re-fit both parts. Setting
 * IsEnabled to false greys both parts and disables them.
 */
using DSkin.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public class InputTextbox : DSkinPanel
    {
        DSkinButton duiButton;
        DSkinTextBox duiTextBox;

        String content;
        bool isEnabled;

        /// <summary>
        /// Raised for every change in the inner text box, carrying no sender or arguments.
        /// </summary>
        public event Action TextChanged;

        public InputTextbox()
        {
            this.SizeChanged += InputTextbox_SizeChanged;
            CreateControl();
        }

        public string Content
        {
            get
            {
                // Reads the live text box, so typing is reflected even though the content field is
                // not updated.
                if (duiTextBox != null)
                {
                    return duiTextBox.Text;
                }
                return String.Empty;
            }
            set
            {
                // Also stored in content, but the getter never reads it.
                content = value;
                duiTextBox.Text = content;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                // Only false changes the look; setting true just records the flag and leaves the
                // controls as they are.
                if(isEnabled == false)
                {
                    SetDisabled();
                }
            }
        }

        void CreateControl()
        {
            duiButton = new DSkinButton();
            duiButton.Radius = (5);
            duiButton.ButtonBorderColor = Color.FromArgb(82, 167, 251);
            // Sized from the panel's width at construction; InputTextbox_SizeChanged re-fits it
            // when the size changes.
            duiButton.Width = this.Width;
            duiButton.Height = 48;
            duiButton.IsPureColor = true;
            duiButton.BackColor = Color.Transparent;
            duiButton.BaseColor = Color.White;
            // Disabled so it serves only as the rounded border behind the text box.
            duiButton.Enabled = false;
            duiButton.MouseClick += DuiButton_MouseClick;

            duiTextBox = new DSkinTextBox();
            // Inset 15 pixels on each side and about 10 above and below, e.g. a 300×60 panel gives
            // a 270×40 text box at (15,12).
            duiTextBox.Width = this.Width - 30;
            duiTextBox.Height = this.Height - 20;
            duiTextBox.Font = new Font("微软雅黑", 15.0F);
            duiTextBox.Location = new Point(15, 12);
            duiTextBox.WaterFont = new Font("微软雅黑", 13.0f);
            duiTextBox.WaterText = ("请输入激活码");
            duiTextBox.BorderStyle = BorderStyle.None;
            duiTextBox.TextChanged += DuiTextBox_TextChanged;
            duiTextBox.ForeColor = Color.FromArgb(51, 51, 51);
            this.Controls.Add(duiTextBox);
            this.Controls.Add(duiButton);
        }
 

        private void DuiTextBox_TextChanged(object sender, EventArgs e)
        {
            TextChanged?.Invoke();
        }
 
        void SetDisabled()
        {
            System.Drawing.Color color = System.Drawing.Color.FromArgb(249, 249, 249);

            duiButton.BaseColor = color;
            duiButton.ButtonBorderColor = Color.FromArgb(229, 229, 229);
            // Matches the text box background to the greyed frame so the disabled field looks
            // uniform.
            duiTextBox.BackColor = color;
            duiButton.Enabled = false;
            duiTextBox.Enabled = false;
        }

        private void DuiButton_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking the frame around the text moves the caret into the text box.
            this.duiTextBox.Focus();
        }

        private void InputTextbox_SizeChanged(object sender, EventArgs e)
        {
            // The frame keeps its fixed 48-pixel height; only its width follows the panel.
            duiButton.Width = this.Width;
            duiTextBox.Width = this.Width - 30;
            duiTextBox.Height = this.Height - 20;
        }
    }

}
