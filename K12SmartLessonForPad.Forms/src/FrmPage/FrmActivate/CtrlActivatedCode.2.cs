/*
 * Shows the already-activated state. A red label gives the expiry date, a text box shows the code,
 * and a button raises OnModify. SetContent stores the code and date in fields and also updates the
 * controls if Load has already built them. If SetContent is called before Load, Load reads the
 * stored fields instead, so both call orders give the same display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;
using K12SmartLessonForPad.Forms.Models;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlActivatedCode : DSkinUserControl
    {
        private InputTextbox inputTextbox;
        private DSkinLabel label;
        private string content;

        /// <summary>
        /// Stays DateTime.MinValue until SetContent supplies a date, so a label built before then
        /// shows that minimum date.
        /// </summary>
        private DateTime mDateTime;
        public event Action OnModify;
        public CtrlActivatedCode()
        {
            InitializeComponent();
            Width = 426;
            Height = 194;
            BackColor = Color.White;
            Load += CtrlActivatedCode_Load;
        }

        private void CtrlActivatedCode_Load(object sender, EventArgs e)
        {
            label = new DSkinLabel();
            // In a custom .NET format string "/" is the culture's date separator, so the exact
            // text depends on the current culture.
            label.Text = "已激活！" + mDateTime.ToString("yyyy/MM/dd") + "到期";
            label.ForeColor = Color.Red;
            label.Location = new Point(23, 10);
            label.Font = new Font("微软雅黑", 10f);
            Controls.Add(label);

            inputTextbox = new InputTextbox();

            inputTextbox.Size = new Size(380, 48);
            inputTextbox.Content = content;
            // The box is editable only while there is no stored code; a non-blank code makes it
            // read-only.
            inputTextbox.IsEnabled = string.IsNullOrWhiteSpace(content);
            Controls.Add(inputTextbox);
            // The box is placed 9 pixels below the label's bottom edge: 10 + label height + 9.
            inputTextbox.Location = new Point((Width - inputTextbox.Width) / 2, label.Location.Y + label.Height + 9);
            DSkinButton btnModify = CreateDSkinButton("修改激活码");
            btnModify.Location = new Point((Width - btnModify.Width) / 2, 119);
            btnModify.Click += BtnModify_Click;
            Controls.Add(btnModify);
        }
        private DSkinButton CreateDSkinButton(string text)
        {
            var button = new DSkinButton
            {
                BackColor = Color.Transparent,
                Text = text,
                IsPureColor = true,
                Width = 170,
                Height = 45,
            };
            button.Radius = button.Height;
            button.ForeColor = Color.FromArgb(51, 51, 51);
            button.BaseColor = Color.White;
            button.ButtonBorderColor = Color.FromArgb(229, 229, 229);
            button.TextInnerPadding = new Padding(0, 2, 0, 0);
            button.Font = new Font("微软雅黑", 13f);
            return button;
        }

        public void SetContent(ActivateModel activateModel)
        {
            this.content = activateModel.ActiveCode;
            // A null expiration date falls back to DateTime.MinValue rather than leaving the
            // previous value.
            this.mDateTime = activateModel.ExpirationDate ?? DateTime.MinValue;
            // The null checks cover calls made before Load. IsEnabled is set only in Load, so a
            // later call here changes the text but not whether the box can be edited.
            if (inputTextbox != null)
            {
                inputTextbox.Content = content;
            }
            if (label != null)
            {
                label.Text = "已激活！" + mDateTime.ToString("yyyy/MM/dd") + "到期";
            }
        }
        private void BtnModify_Click(object sender, EventArgs e)
        {
            // With no subscribers the null-conditional makes the click do nothing.
            OnModify?.Invoke();
        }
        private void BtnUnbind_Click(object sender, EventArgs e)
        {
        }
    }
}
