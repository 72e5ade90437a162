/*
 * Shows an activation failure notice on a white 426×294 panel: an icon, a text line taken from
 * Content, and a button that raises OnExit. The children are built only in the Load handler.
 * Content set before Load is held in the field and copied into the label when the label is
 * created, while a later set writes straight to the label.
 */
namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    using DSkin.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CtrlActivateFail : DSkinUserControl
    {
        private IContainer components;
        private DSkinLabel lbText;
        private string content;
        /// <summary>
        /// Raised with no arguments when the button is clicked; the control does not hide or close
        /// itself, so that is up to the subscriber.
        /// </summary>
        public event Action OnExit;

        public CtrlActivateFail()
        {
            this.InitializeComponent();
            base.Width = 0x1aa;
            base.Height = 0x126;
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
            // Children are centered horizontally with (Width - childWidth) / 2; for the 50-pixel
            // icon that is (426 - 50) / 2 = 188, with its top at y = 52.
            DSkinPictureBox box = new DSkinPictureBox();
            box.Size = new Size(50, 50);
            box.Location = new Point((base.Width - box.Width) / 2, 0x34);
            box.SizeMode = PictureBoxSizeMode.StretchImage;
            box.Image = Forms.Properties.Resources.fail;
            base.Controls.Add(box);
            this.lbText = new DSkinLabel();
            this.lbText.AutoSize = true;
            this.lbText.Text = this.Content;
            this.lbText.Font = new Font("微软雅黑", 16f);
            this.lbText.TextAlign = ContentAlignment.MiddleCenter;
            this.lbText.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            base.Controls.Add(this.lbText);
            // Centers the label using its Width after it has been added with AutoSize on; only
            // this line positions it, and the Content setter changes just the text.
            this.lbText.Location = new Point((base.Width - this.lbText.Width) / 2, 120);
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
            button.Location = new Point((base.Width - button.Width) / 2, 0xa9);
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
                // lbText is null until Load runs, so this check lets Content be set early without
                // failing.
                if (this.lbText != null)
                {
                    this.lbText.Text = value;
                }
            }
        }
    }
}
