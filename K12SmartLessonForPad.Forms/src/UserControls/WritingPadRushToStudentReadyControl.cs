/*
 * Shows a "get ready" panel: a writing-pad picture on the left, a text picture on the right, and a
 * large countdown label centered in the space below the text picture. Everything is built in the
 * Load handler. SetCenter positions the panel in its parent, and SetCountDown changes the label
 * from any thread.
 */
using K12SmartLessonForPad.Forms.Properties;
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    public class WritingPadRushToStudentReadyControl : UserControl
    {
        private System.ComponentModel.IContainer components;

        public WritingPadRushToStudentReadyControl()
        {
            InitializeComponent();
            this.Load += AdapterRushToStudentReadyControl_Load;
        }

        /// <summary>
        /// Null until Load runs, so CountDown and SetCountDown require the control to have loaded.
        /// </summary>
        System.Windows.Forms.Label lblCountDown;

        void AdapterRushToStudentReadyControl_Load(object sender, EventArgs e)
        {
            int imgMargin = 90;
            // The width is 345 for the pad image, plus the 90 gap, plus 393 for the text image,
            // which gives 828.
            this.Width = 738 + imgMargin;
            this.Height = 568;
            PictureBox shouxieban = new PictureBox();
            shouxieban.Image = Resources.shouxieban;
            shouxieban.SizeMode = PictureBoxSizeMode.StretchImage;
            shouxieban.Width = 345;
            shouxieban.Height = 568;
            this.Controls.Add(shouxieban);

            PictureBox wenanImg = new PictureBox();
            wenanImg.Image = Resources.wenan2;
            wenanImg.Location = new System.Drawing.Point(shouxieban.Width + imgMargin, 0);
            wenanImg.SizeMode = PictureBoxSizeMode.StretchImage;
            wenanImg.Width = 393;
            wenanImg.Height = 195;
            this.Controls.Add(wenanImg);




            lblCountDown = new Label();
            lblCountDown.AutoSize = true;
            lblCountDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 240F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            lblCountDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(180)))), ((int)(((byte)(251)))));
            lblCountDown.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblCountDown.Text = "3";

            this.Controls.Add(lblCountDown);

            // Holds the height of the band below the text image: 568 − 195 = 373. The label is
            // centered in that band and over the text image horizontally.
            var countDownCenterY = this.Height - wenanImg.Height;

            // Uses the AutoSize size the label got from its "3" text once it was added.
            lblCountDown.Location = new System.Drawing.Point(shouxieban.Width + imgMargin + (wenanImg.Width - lblCountDown.Width) / 2, wenanImg.Height + (countDownCenterY - lblCountDown.Height) / 2);

        }

        public string CountDown
        {
            get
            {
                return lblCountDown.Text;
            }
        }

        /// <summary>
        /// 设置自身的位置
        /// </summary>
        /// <param name="parentControl"></param>
        public void SetCenter(Control parentControl)
        {

            // Example: a 1024×768 parent places the 828×568 panel at (98, 100).
            System.Drawing.Point location = new System.Drawing.Point((parentControl.Width - this.Width) / 2, (parentControl.Height - this.Height) / 2);
            this.Location = location;

        }

        public void SetCountDown(string str)
        {
            // Invoke runs the update synchronously on the UI thread, so callers on timer or
            // network threads can use it.
            this.Invoke(new Action(() =>
            {
                lblCountDown.Text = str;
            }));

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }
}
