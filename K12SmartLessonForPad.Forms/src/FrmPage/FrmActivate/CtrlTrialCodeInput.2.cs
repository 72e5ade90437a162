/*
 * Shows a code entry panel for the trial period: a red remaining-days caption, an input box and an
 * activate button, all built on Load. Typing recolours the button between a pale blue and a
 * stronger blue, depending on whether the box holds non-blank text. Clicking the button raises
 * OnActivate with the current box content. The panel itself does no validation and leaves that to
 * the subscriber.
 */
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlTrialCodeInput : DSkin.Controls.DSkinUserControl
    {
        public event Action<string> OnActivate;
        public CtrlTrialCodeInput()
        {
            InitializeComponent();
            this.Width = 426;
            this.Height = 194;
            this.BackColor = Color.White;
            this.Load += CtrlTrialCodeInput_Load;
        }

        InputTextbox inputTextbox;
        DSkin.Controls.DSkinButton btnActivate;
        private void CtrlTrialCodeInput_Load(object sender, EventArgs e)
        {
            DSkin.Controls.DSkinLabel lbAlertInfo = new DSkin.Controls.DSkinLabel();
            // The remaining-days text is a literal here; nothing in this class updates it.
            lbAlertInfo.Text = "试用剩余：6 天";
            lbAlertInfo.ForeColor = Color.Red;
            lbAlertInfo.Location = new Point(23, 10);
            lbAlertInfo.Font = new Font("微软雅黑",10f);
            this.Controls.Add(lbAlertInfo);

            inputTextbox = new InputTextbox();
            inputTextbox.Size = new Size(380, 48);
            inputTextbox.Location = new Point((this.Width - inputTextbox.Width) / 2, 36);
            // The handler is attached before btnActivate is created, which is why the handler
            // checks it for null.
            inputTextbox.TextChanged += InputTextbox_TextChanged;
            this.Controls.Add(inputTextbox);


            // Overrides the y = 36 set above so the box sits 9 px under the caption; a caption at
            // y = 10 with height 20 puts the box at y = 39.
            inputTextbox.Location = new Point((this.Width - inputTextbox.Width) / 2, lbAlertInfo.Location.Y + lbAlertInfo.Height + 9);

            btnActivate = CreateDSkinButton("立即激活");
            btnActivate.Location = new Point((this.Width - btnActivate.Width) / 2, 119);
            btnActivate.Click += BtnActivate_Click;
            this.Controls.Add(btnActivate);
        }

        private DSkin.Controls.DSkinButton CreateDSkinButton(string text)
        {
            DSkin.Controls.DSkinButton btn = new DSkin.Controls.DSkinButton()
            {
                BackColor = Color.Transparent,
                Text = text,
                IsPureColor = true,
                Width = 170,
                Height = 45,
            };
            btn.Radius = btn.Height;
            btn.ForeColor = Color.White;
            btn.ShowButtonBorder = false;
            btn.TextInnerPadding = new Padding(0, 2, 0, 0);
            btn.Font = new Font("微软雅黑", 13f);
            // The pale blue starting colour is the same value the text handler uses for an empty
            // box.
            btn.BaseColor = Color.FromArgb(131, 203, 255);
            return btn;
        }

        private void BtnActivate_Click(object sender, EventArgs e)
        {
            // Fires even when the box is blank; the colour is the only signal of emptiness.
            if (OnActivate != null)
            {
                OnActivate(inputTextbox.Content);
            } 
        }

        private void InputTextbox_TextChanged()
        {
            if (btnActivate == null)
            {
                return;
            }

            // Whitespace-only text counts as empty, so three spaces keep the pale colour.
            if (string.IsNullOrWhiteSpace(inputTextbox.Content))
            {
                btnActivate.BaseColor = Color.FromArgb(131, 203, 255);
            }else
            {
                btnActivate.BaseColor = Color.FromArgb(82, 167, 251);
            }
        }
    }
}
