/*
 * Uses the same layout and behaviour as the failure panel but shows the success image: a centred
 * icon, an auto-sized message label and an acknowledge button, all built on Load. The message
 * comes from Content, which keeps the text in a field until the label exists. The button raises
 * OnExit only when a handler is attached, and the owning form decides what happens next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlActivateSuccess : DSkin.Controls.DSkinUserControl
    {
        /// <summary>
        /// Null until Load; Content writes to it only after that point.
        /// </summary>
        DSkin.Controls.DSkinLabel lbText = null;
        private string content;

        public event Action OnExit;
        public CtrlActivateSuccess()
        {
            InitializeComponent();
            // Same 426 by 194 size as the body panel it is placed into.
            this.Width = 426;
            this.Height = 194;
            this.BackColor = Color.White;
            this.Load += CtrlActivateSuccess_Load;
        }

        private void CtrlActivateSuccess_Load(object sender, EventArgs e)
        {
           
            DSkin.Controls.DSkinPictureBox pic = new DSkin.Controls.DSkinPictureBox();
            pic.Size = new Size(50, 50);
            pic.Location = new Point((this.Width - pic.Width) / 2, 12);
            pic.SizeMode = PictureBoxSizeMode.StretchImage;
            pic.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.success;
            this.Controls.Add(pic);

            lbText = new DSkin.Controls.DSkinLabel();
            lbText.AutoSize = true;
            lbText.Text = Content;
            lbText.Font = new Font("微软雅黑", 16);
            lbText.TextAlign = ContentAlignment.MiddleCenter;
            lbText.ForeColor = Color.FromArgb(51,51,51);
            this.Controls.Add(lbText);
            // Read after the label is added with AutoSize on, so Width matches the text; e.g. a
            // 200 px wide text gives X = (426 - 200) / 2 = 113.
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
            // Corner radius is set equal to the 45 px button height.
            dsBtn.Radius = dsBtn.Height;
            dsBtn.TextInnerPadding = new Padding(0, 2, 0, 0);
            dsBtn.Font = new Font("微软雅黑", 13f);
            // (426 - 170) / 2 = 128 centres the button, and y = 119 puts its bottom at 164 within
            // the 194 px height.
            dsBtn.Location = new Point((this.Width - dsBtn.Width) / 2, 119);
            dsBtn.ForeColor = Color.FromArgb(51, 51, 51);

            dsBtn.Click += Btn_Click;
            this.Controls.Add(dsBtn);
        }

        private void Btn_Click(object sender, EventArgs e)
        {
            // The null check keeps a click harmless when nobody has subscribed.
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
                // Before Load only the field changes, and the Load handler later reads it through
                // Content.
                if (lbText != null)
                {
                    lbText.Text = value;
                }
            }
        }
    }
}
