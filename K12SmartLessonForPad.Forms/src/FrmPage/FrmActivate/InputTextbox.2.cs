/*
 * Rounded-border input field made of two layers: a borderless DSkinTextBox sits inset over a
 * disabled DSkinButton that supplies the rounded frame and white background. Edits to the inner
 * text box are re-raised as the TextChanged action. Resizing keeps the inner box 30 pixels
 * narrower and 20 pixels shorter than the panel. Setting IsEnabled to false greys out and disables
 * both layers.
 */
using DSkin.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public class InputTextbox : DSkinPanel
    {
        private DSkinButton duiButton;
        private DSkinTextBox duiTextBox;

        private string content;
        private bool isEnabled;

        /// <summary>
        /// Shares its name with Control.TextChanged, so it hides that event for code typed as
        /// InputTextbox; it is raised on every edit of the inner text box.
        /// </summary>
        public event Action TextChanged;

        /// <summary>
        /// CreateControl sizes the children from the panel's size at construction, and the
        /// SizeChanged handler subscribed here refits them on each later resize.
        /// </summary>
        public InputTextbox()
        {
            this.SizeChanged += InputTextbox_SizeChanged;
            CreateControl();
        }

        /// <summary>
        /// Reads the inner box's live text, so user edits are included; it returns an empty string
        /// before the box exists.
        /// </summary>
        public string Content
        {
            get
            {
                if (duiTextBox != null)
                {
                    return duiTextBox.Text;
                }
                return string.Empty;
            }
            set
            {
                content = value;
                duiTextBox.Text = content;
            }
        }

        /// <summary>
        /// Only false has a visible effect, through SetDisabled; true just records the flag.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                if (!this.isEnabled)
                {
                    this.SetDisabled();
                }
            }
        }

        private void CreateControl()
        {
            duiButton = new DSkinButton();
            duiButton.Radius = 5;
            duiButton.ButtonBorderColor = Color.FromArgb(82, 167, 251);
            // Width is taken from the panel at creation, while height is fixed at 48 whatever the
            // panel height.
            duiButton.Width = this.Width;
            duiButton.Height = 48;
            duiButton.IsPureColor = true;
            duiButton.BackColor = Color.Transparent;
            duiButton.BaseColor = Color.White;
            duiButton.Enabled = false;
            duiButton.MouseClick += DuiButton_MouseClick;

            duiTextBox = new DSkinTextBox();
            duiTextBox.Width = this.Width - 30;
            duiTextBox.Height = this.Height - 20;
            duiTextBox.Font = new Font("微软雅黑", 15);
            // Offset 15 with width minus 30 leaves a 15 px margin each side, e.g. a 300 px panel
            // gives a 270 px box.
            duiTextBox.Location = new Point(15, 12);
            duiTextBox.WaterFont = new Font("微软雅黑", 13);
            duiTextBox.WaterText = "请输入激活码";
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

        private void SetDisabled()
        {
            this.duiButton.BaseColor = Color.FromArgb(249, 249, 249);
            this.duiButton.ButtonBorderColor = Color.FromArgb(229, 229, 229);
            this.duiTextBox.BackColor = Color.FromArgb(249, 249, 249);
            this.duiButton.Enabled = false;
            this.duiTextBox.Enabled = false;
        }

        private void DuiButton_MouseClick(object sender, MouseEventArgs e)
        {
            this.duiTextBox.Focus();
        }

        private void InputTextbox_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the insets set in CreateControl: a 300x60 panel gives a 300 px button and a
            // 270x40 text box.
            duiButton.Width = this.Width;
            duiTextBox.Width = this.Width - 30;
            duiTextBox.Height = this.Height - 20;
        }
    }
}
