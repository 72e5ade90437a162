/*
 * Shows an activation success notice on a white 426×244 panel. It is built the same way as the
 * failure notice, but with the success image and everything placed higher: the icon at y = 12, the
 * text at y = 70 and the button at y = 119. Content is kept in a field until Load creates the
 * label, after which the setter updates the label directly, and the button raises OnExit.
 */
namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    using DSkin.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CtrlActivateSuccess : DSkinUserControl
    {
        private IContainer components;
        private DSkinLabel lbText;
        private string content;
        /// <summary>
        /// Has no arguments; subscribers receive it on each button click and decide what to close
        /// or show next.
        /// </summary>
        public event Action OnExit;

        public CtrlActivateSuccess()
        {
            this.InitializeComponent();
            base.Width = 0x1aa;
            base.Height = 0xf4;
            this.BackColor = Color.White;
            base.Load += new EventHandler(this.CtrlActivateSuccess_Load);
        }

        private void Btn_Click(object sender, EventArgs e)
        {
            if (this.OnExit != null)
            {
                this.OnExit();
            }
        }

        private void CtrlActivateSuccess_Load(object sender, EventArgs e)
        {
            DSkinPictureBox box = new DSkinPictureBox();
            box.Size = new Size(50, 50);
            // With the 426-pixel width the 50-pixel icon sits at x = 188; the layout uses fixed y
            // values rather than stacking children on their measured heights.
            box.Location = new Point((base.Width - box.Width) / 2, 12);
            box.SizeMode = PictureBoxSizeMode.StretchImage;
            box.Image = Forms.Properties.Resources.success;
            base.Controls.Add(box);
            this.lbText = new DSkinLabel();
            this.lbText.AutoSize = true;
            this.lbText.Text = this.Content;
            this.lbText.Font = new Font("微软雅黑", 16f);
            this.lbText.TextAlign = ContentAlignment.MiddleCenter;
            this.lbText.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            base.Controls.Add(this.lbText);
            // Centering reads the AutoSize label's Width after it joins the control, so the x
            // depends on the text present at Load time; later Content changes keep this x.
            this.lbText.Location = new Point((base.Width - this.lbText.Width) / 2, 70);
            DSkinButton button = new DSkinButton();
            button.BackColor = Color.Transparent;
            button.ForeColor = Color.Black;
            button.BaseColor = Color.White;
            button.ButtonBorderColor = Color.FromArgb(0xe5, 0xe5, 0xe5);
            button.Text = "我知道了";
            button.IsPureColor = true;
            button.Width = 170;
            button.Height = 0x2d;
            button.Radius = button.Height;
            button.TextInnerPadding = new Padding(0, 2, 0, 0);
            button.Font = new Font("微软雅黑", 13f);
            // The 170-pixel button lands at x = (426 - 170) / 2 = 128.
            button.Location = new Point((base.Width - button.Width) / 2, 0x77);
            button.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            button.Click += new EventHandler(this.Btn_Click);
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

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
                // Guards against a set before Load, when lbText has not been created yet.
                if (this.lbText != null)
                {
                    this.lbText.Text = value;
                }
            }
        }
    }
}
