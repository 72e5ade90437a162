/*
 * Builds a fixed-size failure notice: an icon, a message label and one acknowledge button, all
 * created in the Load handler rather than by the designer. Content can be set before or after
 * Load; the text is kept in a field and pushed into the label once the label exists. Clicking the
 * button only raises OnExit, so the hosting form decides what dismissing means.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlActivateFail : DSkin.Controls.DSkinUserControl
    {
        /// <summary>
        /// Stays null until Load runs; the Content setter checks it before touching the label.
        /// </summary>
        DSkin.Controls.DSkinLabel lbText = null;
        private string content;

        public event Action OnExit;
        public CtrlActivateFail()
        {
            InitializeComponent();
            // 426 by 194 matches the body panel of the activation forms, which is the 244 px form
            // height minus the 50 px header.
            this.Width = 426;
            this.Height = 194;
            this.BackColor = Color.White;
            this.Load += CtrlActivateSuccess_Load;
        }

        private void CtrlActivateSuccess_Load(object sender, EventArgs e)
        {

            DSkin.Controls.DSkinPictureBox pic = new DSkin.Controls.DSkinPictureBox();
            pic.Size = new Size(50, 50);
            // Centred horizontally: (426 - 50) / 2 = 188.
            pic.Location = new Point((this.Width - pic.Width) / 2, 12);
            pic.SizeMode = PictureBoxSizeMode.StretchImage;
            pic.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.fail;
            this.Controls.Add(pic);

            lbText = new DSkin.Controls.DSkinLabel();
            lbText.AutoSize = true;
            lbText.Text = Content;
            lbText.Font = new Font("微软雅黑", 16);
            lbText.TextAlign = ContentAlignment.MiddleCenter;
            lbText.ForeColor = Color.FromArgb(51, 51, 51);
            this.Controls.Add(lbText);
            // Positioned after AutoSize and Controls.Add so that Width reflects the text; the X is
            // computed once here and is not recomputed when Content changes later.
            lbText.Location = new Point((this.Width - lbText.Width) / 2, 70);


            DSkin.Controls.DSkinButton dsBtn = new DSkin.Controls.DSkinButton();
            dsBtn.BackColor = Color.Transparent;
            dsBtn.ForeColor = Color.Black;
            dsBtn.BaseColor = Color.White;
            dsBtn.ButtonBorderColor = Color.FromArgb(229, 229, 229);
            dsBtn.Text = "我知道了";
            dsBtn.IsPureColor = true;
            dsBtn.Width = 170;
            dsBtn.Height = 45;
            dsBtn.Radius = dsBtn.Height;
            dsBtn.TextInnerPadding = new Padding(0, 2, 0, 0);
            dsBtn.Font = new Font("微软雅黑", 13f);
            dsBtn.Location = new Point((this.Width - dsBtn.Width) / 2, 119);
            dsBtn.ForeColor = Color.FromArgb(51, 51, 51);

            dsBtn.Click += Btn_Click;
            this.Controls.Add(dsBtn);
        }

        private void Btn_Click(object sender, EventArgs e)
        {
            if (OnExit != null)
            {
                OnExit();
            }
        }

        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                // Before Load the value only lands in the field, and the Load handler copies it
                // into the new label.
                if (lbText != null)
                {
                    lbText.Text = value;
                }
            }
        }
    }
}
