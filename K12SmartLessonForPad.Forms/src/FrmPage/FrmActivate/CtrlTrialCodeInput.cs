/*
 * Takes an activation code during a trial: a red status line, a text box, and an activate button
 * that passes the box's text to OnActivate. The button's color follows the box. Each TextChanged
 * picks one color for an empty or whitespace-only box and another once text is present, and the
 * initial color matches the empty case.
 */
namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    using DSkin.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CtrlTrialCodeInput : DSkinUserControl
    {
        private IContainer components;
        private InputTextbox inputTextbox;
        private DSkinButton btnActivate;
        /// <summary>
        /// Raised on every button click with the box's current text, without any check, so the text
        /// can be empty or whitespace.
        /// </summary>
        public event Action<string> OnActivate;

        public CtrlTrialCodeInput()
        {
            this.InitializeComponent();
            base.Width = 0x1aa;
            base.Height = 0xc2;
            this.BackColor = Color.White;
            base.Load += new EventHandler(this.CtrlTrialCodeInput_Load);
        }

        private void BtnActivate_Click(object sender, EventArgs e)
        {
            if (this.OnActivate != null)
            {
                this.OnActivate(this.inputTextbox.Content);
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
            button.ShowButtonBorder = false;
            button.TextInnerPadding = new Padding(0, 2, 0, 0);
            button.Font = new Font("微软雅黑", 13f);
            button.BaseColor = Color.FromArgb(0x83, 0xcb, 0xff);
            return button;
        }

        private void CtrlTrialCodeInput_Load(object sender, EventArgs e)
        {
            DSkinLabel label = new DSkinLabel();
            label.Text = "试用剩余：6 天";
            label.ForeColor = Color.Red;
            label.Location = new Point(0x17, 10);
            label.Font = new Font("微软雅黑", 10f);
            base.Controls.Add(label);
            this.inputTextbox = new InputTextbox();
            this.inputTextbox.Size = new Size(380, 0x30);
            this.inputTextbox.Location = new Point((base.Width - this.inputTextbox.Width) / 2, 0x24);
            // The handler is attached before btnActivate exists, which is why the handler checks
            // it for null.
            this.inputTextbox.TextChanged += new Action(this.InputTextbox_TextChanged);
            base.Controls.Add(this.inputTextbox);
            // Replaces the position set above: the box goes 9 pixels below the label's bottom, at
            // x = (426 - 380) / 2 = 23.
            this.inputTextbox.Location = new Point((base.Width - this.inputTextbox.Width) / 2, (label.Location.Y + label.Height) + 9);
            this.btnActivate = this.CreateDSkinButton("立即激活");
            // The 170-pixel button is centered at x = 128 and fixed at y = 119 in the
            // 194-pixel-high control.
            this.btnActivate.Location = new Point((base.Width - this.btnActivate.Width) / 2, 0x77);
            this.btnActivate.Click += new EventHandler(this.BtnActivate_Click);
            base.Controls.Add(this.btnActivate);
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

        private void InputTextbox_TextChanged()
        {
            // Skips recoloring if the text changes before the button has been created in Load.
            if (this.btnActivate != null)
            {
                if (string.IsNullOrWhiteSpace(this.inputTextbox.Content))
                {
                    // This is the same color CreateDSkinButton starts with, so emptying the box
                    // returns the button to its initial look.
                    this.btnActivate.BaseColor = Color.FromArgb(0x83, 0xcb, 0xff);
                }
                else
                {
                    this.btnActivate.BaseColor = Color.FromArgb(0x52, 0xa7, 0xfb);
                }
            }
        }
    }
}
