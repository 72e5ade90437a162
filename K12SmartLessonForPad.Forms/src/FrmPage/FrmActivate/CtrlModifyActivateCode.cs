/*
 * Lets the user enter a replacement activation code: a title, a text box prefilled with the
 * previous code, and a confirm button. The previous code can come from the constructor or from
 * SetCode. It is kept in mPrevInputCode and copied into the box when Load creates it, or written
 * straight into the box if Load has already run. Confirming with an empty or whitespace-only box
 * shows a modal message instead of raising OnComfirm.
 */
namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    using DSkin.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CtrlModifyActivateCode : DSkinUserControl
    {
        private IContainer components;
        private string mPrevInputCode;
        private InputTextbox inputTextbox;
        /// <summary>
        /// Receives the text exactly as typed, untrimmed; it is never raised for an empty or
        /// whitespace-only entry.
        /// </summary>
        public event Action<string> OnComfirm;

        public CtrlModifyActivateCode()
        {
            this.InitializeComponent();
            base.Width = 0x1aa;
            base.Height = 0xf4;
            this.BackColor = Color.White;
            base.Load += new EventHandler(this.CtrlModifyActivateCode_Load);
        }

        /// <summary>
        /// Chains to the parameterless constructor so size, color and the Load hook are set before
        /// the code is stored.
        /// </summary>
        public CtrlModifyActivateCode(string prevInputCode) : this()
        {
            this.mPrevInputCode = prevInputCode;
        }

        private void BtnModify_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.inputTextbox.Content))
            {
                // ShowDialog blocks until the message form is closed, and the event is not raised
                // for this click.
                new FrmActivateMessageForm("未输入激活码", "请输入正确的激活码").ShowDialog();
            }
            else if (this.OnComfirm != null)
            {
                this.OnComfirm(this.inputTextbox.Content);
            }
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
            button.ForeColor = Color.White;
            button.BaseColor = Color.FromArgb(0xee, 0x30, 0x3c);
            button.ShowButtonBorder = false;
            button.TextInnerPadding = new Padding(0, 2, 0, 0);
            button.Font = new Font("微软雅黑", 13f);
            return button;
        }

        private void CtrlModifyActivateCode_Load(object sender, EventArgs e)
        {
            DSkinLabel label = new DSkinLabel();
            label.Text = "修改激活码";
            label.Location = new Point(0x17, 10);
            label.Font = new Font("微软雅黑", 10f);
            base.Controls.Add(label);
            this.inputTextbox = new InputTextbox();
            this.inputTextbox.Size = new Size(380, 0x30);
            // Centers the 380-pixel box at x = 23 and puts it at a fixed y = 36 under the title.
            this.inputTextbox.Location = new Point((base.Width - this.inputTextbox.Width) / 2, 0x24);
            this.inputTextbox.Content = this.mPrevInputCode;
            base.Controls.Add(this.inputTextbox);
            DSkinButton button = this.CreateDSkinButton("确认修改");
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

        public void SetCode(string prevInputCode)
        {
            this.mPrevInputCode = prevInputCode;
            // inputTextbox is null before Load; in that case the stored value is used when Load
            // builds the box.
            if (this.inputTextbox != null)
            {
                this.inputTextbox.Content = this.mPrevInputCode;
            }
        }
    }
}
