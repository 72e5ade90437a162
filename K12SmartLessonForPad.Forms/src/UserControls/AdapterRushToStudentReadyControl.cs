/*
 * Builds a countdown screen when the control loads: a stretched image on the left, a banner image
 * at the top right, and a large digit label centred in the space below the banner. Callers can
 * centre the whole control in a parent and change the digit from any thread through SetCountDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using K12SmartLessonForPad.Forms.Properties;

namespace K12SmartLessonForPad.Forms.UserControls
{
    public partial class AdapterRushToStudentReadyControl : UserControl
    {
        public AdapterRushToStudentReadyControl()
        {
            this.InitializeComponent();
            this.Load += AdapterRushToStudentReadyControl_Load;
        }

        void AdapterRushToStudentReadyControl_Load(object sender, EventArgs e)
        {
            // The 90-pixel gap separates the left image from the right column. The 738 equals the
            // 345-pixel left image plus the 393-pixel banner.
            int space = 90;
            this.Width = 738 + space;
            this.Height =  568;

            PictureBox left = new PictureBox();
            left.Image = Resources.datiqi;
            left.SizeMode = PictureBoxSizeMode.StretchImage;
            left.Width = 345;
            left.Height = 568;
            this.Controls.Add(left);

            PictureBox top = new PictureBox();
            top.Image = Resources.wenan;
            top.Location = new Point(left.Width + space, 0);
            top.SizeMode = PictureBoxSizeMode.StretchImage;
            top.Width = 393;
            top.Height = 195;
            this.Controls.Add(top);

            lblCountDown = new Label();
            lblCountDown.AutoSize = true;
            lblCountDown.Font = new Font("Microsoft Sans Serif", 240f, FontStyle.Bold, GraphicsUnit.Pixel);
            lblCountDown.ForeColor = Color.FromArgb(98, 180, 251);
            lblCountDown.Margin = new Padding(4, 0, 4, 0);
            lblCountDown.Text = "3";
            this.Controls.Add(lblCountDown);

            // The label is centred across the banner's width and vertically in the space under it,
            // using the label's auto-sized Width and Height; for example 568 - 195 leaves 373
            // pixels of height.
            int height = this.Height;
            int topHeight = top.Height;

            int rightHeight = height - topHeight;

            lblCountDown.Location = new Point(left.Width + space + (top.Width - lblCountDown.Width) / 2, topHeight + (rightHeight - lblCountDown.Height) / 2);
        }

        /// <summary>
        /// lblCountDown is created only in Load, so this getter and SetCountDown work only after
        /// the control has loaded.
        /// </summary>
        public string CountDown
        {
            get { return this.lblCountDown.Text; }
        }
        public void SetCenter(Control parentControl)
        {
            // The offsets become negative when the parent is smaller than this control, pushing it
            // partly outside the parent.
            this.Location = new Point((parentControl.Width - this.Width) / 2, (parentControl.Height - this.Height) / 2);
        }
        public void SetCountDown(string str)
        {
            // Invoke runs the update on the UI thread and waits for it, so this may be called from
            // worker threads once the control's handle exists.
            this.Invoke(new Action(delegate
            {
                this.lblCountDown.Text = str;
            }));
        }
    }
}
