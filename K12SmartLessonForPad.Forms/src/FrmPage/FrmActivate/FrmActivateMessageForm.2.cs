/*
 * General two-line notice dialog. The constructor stores a heading and a message, which
 * CreateBodyControl writes into the designer labels alongside an outlined acknowledge button.
 * Pressing the button sets DialogResult to OK before closing, so ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class FrmActivateMessageForm : FrmActivateBaseFormClass
    {
        private string mMessage;
        private string mHeader;
        public FrmActivateMessageForm(string header, string message)
        {
            InitializeComponent();

            mMessage = message;
            mHeader = header;
            this.Load += FrmActivateCodeInput_Load;
        }

        private void FrmActivateCodeInput_Load(object sender, EventArgs e)
        {
            this.Title = "激活授权";
        }

        protected override void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {
            DSkin.Controls.DSkinButton dsBtn = new DSkin.Controls.DSkinButton();
            dsBtn.IsPureColor = true;
            dsBtn.Size = new Size(140, 45);
            dsBtn.BaseColor = Color.White;
            dsBtn.ButtonBorderColor = Color.FromArgb(70, 115, 178);
            dsBtn.ButtonBorderWidth = 1;
            dsBtn.Click += BtnOk_Click;
            dsBtn.Radius = 40;
            dsBtn.ForeColor = Color.FromArgb(70, 115, 178);
            dsBtn.TextInnerPadding = new Padding(0, 5, 0, 0);
            dsBtn.Font = new Font("微软雅黑", 12f);
            // Bottom-aligned with a 20 px margin: 194 - 20 - 45 = 129 from the top of the body,
            // and x = (426 - 140) / 2 = 143.
            dsBtn.Location = new Point((this.Width - dsBtn.Width) / 2, body.Height - 20- dsBtn.Height);
            dsBtn.Text = "我知道了";
            // The designer labels sit on the form itself at y 70 and 109, not inside body; they
            // were added to the form first, so WinForms keeps them above the body panel added
            // later.
            lbHeader.Text = mHeader;
            lbMessage.Text = mMessage;
            body.Controls.Add(dsBtn);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
