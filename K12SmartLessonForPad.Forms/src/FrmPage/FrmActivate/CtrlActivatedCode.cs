/*
 * Shows an already activated code: a red line with the expiry date, a read-only text box with the
 * code, and a button that raises OnModify. State comes in through the SetContent overloads. The
 * code-and-date overload and the ActivateModel overload store their values in content and
 * mDateTime, which the Load handler uses when it builds the controls. Each overload also updates
 * the controls directly once Load has run.
 */
namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    using DSkin.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CtrlActivatedCode : DSkinUserControl
    {
        private IContainer components;
        private InputTextbox inputTextbox;
        private DSkinLabel label;
        private string content;
        /// <summary>
        /// Stays at default(DateTime) until a SetContent overload stores a date, so a control
        /// loaded without one shows a year-0001 expiry.
        /// </summary>
        private DateTime mDateTime;
        /// <summary>
        /// Raised by the modify button; the control does not change itself, and the subscriber
        /// decides what to show next.
        /// </summary>
        public event Action OnModify;

        public CtrlActivatedCode()
        {
            this.InitializeComponent();
            base.Width = 0x1aa;
            base.Height = 0xf4;
            this.BackColor = Color.White;
            base.Load += new EventHandler(this.CtrlActivatedCode_Load);
        }

        private void BtnModify_Click(object sender, EventArgs e)
        {
            if (this.OnModify != null)
            {
                this.OnModify();
            }
        }

        private void BtnUnbind_Click(object sender, EventArgs e)
        {
        }

        private DSkinButton CreateDSkinButton(string text)
        {
            DSkinButton button = new DSkinButton
            {
                BackColor = Color.Transparent,
                Text = text,
                IsPureColor = true,
                Width = 170,
                Height = 0x2d
            };
            button.Radius = button.Height;
            button.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            button.BaseColor = Color.White;
            button.ButtonBorderColor = Color.FromArgb(0xe5, 0xe5, 0xe5);
            button.TextInnerPadding = new Padding(0, 2, 0, 0);
            button.Font = new Font("微软雅黑", 13f);
            return button;
        }

        private void CtrlActivatedCode_Load(object sender, EventArgs e)
        {
            this.label = new DSkinLabel();
            this.label.Text = "已激活！" + this.mDateTime.ToString("yyyy/MM/dd") + "到期";
            this.label.ForeColor = Color.Red;
            this.label.Location = new Point(0x17, 10);
            this.label.Font = new Font("微软雅黑", 10f);
            base.Controls.Add(this.label);
            this.inputTextbox = new InputTextbox();
            this.inputTextbox.Size = new Size(380, 0x30);
            this.inputTextbox.Content = this.content;
            // The box is editable only when no code was stored before Load; with a stored code it
            // is read-only.
            this.inputTextbox.IsEnabled = string.IsNullOrWhiteSpace(this.content);
            base.Controls.Add(this.inputTextbox);
            // x = (426 - 380) / 2 = 23, matching the label's left edge; the top sits 9 pixels
            // below the label's bottom.
            this.inputTextbox.Location = new Point((base.Width - this.inputTextbox.Width) / 2, (this.label.Location.Y + this.label.Height) + 9);
            DSkinButton button = this.CreateDSkinButton("修改激活码");
            button.Location = new Point((base.Width - button.Width) / 2, 0x77);
            button.Click += new EventHandler(this.BtnModify_Click);
            base.Controls.Add(button);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        public void SetContent(string activeCode, DateTime expirationDate)
        {
            this.content = activeCode;
            this.mDateTime = expirationDate;
            if (this.inputTextbox != null)
            {
                this.inputTextbox.Content = this.content;
                this.inputTextbox.IsEnabled = false;
            }
            if (this.label != null)
            {
                this.label.Text = "已激活！" + this.mDateTime.ToString("yyyy/MM/dd") + "到期";
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one stores nothing and only writes to existing
        /// controls, so it has an effect only after Load; content replaces the whole label text
        /// rather than filling the date template.
        /// </summary>
        public void SetContent(string activeCode, string content)
        {
            if (this.inputTextbox != null)
            {
                this.inputTextbox.Content = activeCode;
                this.inputTextbox.IsEnabled = false;
            }
            if (this.label != null)
            {
                this.label.Text = content;
            }
        }

        public void SetContent(Models.ActivateModel activateModel)
        {
            this.content = activateModel.ActiveCode;
            // A null ExpirationDate falls back to DateTime.MinValue, which shows as year 0001 in
            // the label; this overload leaves the box's enabled state as it is.
            this.mDateTime = activateModel.ExpirationDate ?? DateTime.MinValue;
            if (inputTextbox != null)
            {
                inputTextbox.Content = content;
            }
            if (label != null)
            {
                label.Text = "已激活！" + mDateTime.ToString("yyyy/MM/dd") + "到期";
            }
        }
    }
}
