/*
 * Lets the user edit a previously entered activation code. The Load handler adds a caption, an
 * input box pre-filled with the code passed to the constructor, and a confirm button. Confirming
 * with empty or whitespace-only text shows a modal message and stops. Otherwise the raw text is
 * raised through OnComfirm for the owner to act on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlModifyActivateCode : DSkin.Controls.DSkinUserControl
    {
        private string mPrevInputCode;
        public event Action<string> OnComfirm;

        public CtrlModifyActivateCode(string prevInputCode)
        {
            InitializeComponent();
            this.Width = 426;
            this.Height = 194;
            this.BackColor = Color.White;
            this.Load += CtrlModifyActivateCode_Load;

            // Kept until Load, when it is copied into the input box.
            this.mPrevInputCode = prevInputCode;
        }

        /// <summary>
        /// Null until Load; the click handler depends on Load having run, which holds because the
        /// button is created in the same handler.
        /// </summary>
        InputTextbox inputTextbox;
        private void CtrlModifyActivateCode_Load(object sender, EventArgs e)
        {
            DSkin.Controls.DSkinLabel lbAlertInfo = new DSkin.Controls.DSkinLabel();
            lbAlertInfo.Text = "修改激活码";
            lbAlertInfo.Location = new Point(23, 10);
            lbAlertInfo.Font = new Font("微软雅黑", 10f);
            this.Controls.Add(lbAlertInfo);

            inputTextbox = new InputTextbox();
            inputTextbox.Size = new Size(380, 48);
            inputTextbox.Location = new Point((this.Width - inputTextbox.Width) / 2, 36);
            inputTextbox.Content = mPrevInputCode;
            this.Controls.Add(inputTextbox);

            DSkin.Controls.DSkinButton btn = CreateDSkinButton("确认修改");
            btn.Location = new Point((this.Width - btn.Width) / 2, 119);
            btn.Click += BtnModify_Click;
            this.Controls.Add(btn);
        }

        private void BtnModify_Click(object sender, EventArgs e)
        {
            // Only blank text is rejected here; any other value, including one with leading or
            // trailing spaces, is passed on unchanged.
            if (string.IsNullOrWhiteSpace(inputTextbox.Content))
            {
                FrmActivateMessageForm frm = new FrmActivateMessageForm("未输入激活码", "请输入正确的激活码");
                frm.ShowDialog();
                return;
            }

            if (OnComfirm != null)
            {
                OnComfirm(inputTextbox.Content);
            }
        }

        /// <summary>
        /// Builds the 170 by 45 confirm button with a red fill and no border; the caller sets its
        /// location and click handler.
        /// </summary>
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
            btn.BaseColor = Color.FromArgb(238, 48, 60);
            btn.ShowButtonBorder = false;
            btn.TextInnerPadding = new Padding(0, 2, 0, 0);
            btn.Font = new Font("微软雅黑", 13f);
            return btn;
        }
    }
}
