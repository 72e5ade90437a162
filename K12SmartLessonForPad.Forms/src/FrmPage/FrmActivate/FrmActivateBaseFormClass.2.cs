/*
 * Base class for the small borderless activation dialogs: a fixed 426 by 244 window with a shadow,
 * a 50 px blue header that holds the title and a close image, and a white body panel below it. On
 * Load the header is built before the body. Subclasses fill the body by overriding
 * CreateBodyControl and may change the header contents through CreateHeaderControl. Dragging the
 * header with the left button moves the whole window. Title can be set at any time; its text is
 * copied into the header label when that label is created and is recentred on every change.
 */
using DSkin.Controls;
using K12SmartLessonForPad.Forms.Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public class FrmActivateBaseFormClass : DSkin.Forms.DSkinForm
    {
        /// <summary>
        /// The same value appears as the literal 50 in SetTitleLocation, so change both together.
        /// </summary>
        int HeaderPanelHeight = 50;
        /// <summary>
        /// Initialized here so that Title can be set before Load without a null label;
        /// CreateHeaderControl replaces this instance with the one actually shown.
        /// </summary>
        protected DSkinLabel headerLabel = new DSkinLabel();
        private string title;

        public FrmActivateBaseFormClass()
        {
            this.Width = 426;
            this.Height = 244;
            this.DrawIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ShowSystemButtons = false;
            this.Text = "";
            this.ShadowColor = Color.FromArgb(150, 0, 0, 0);
            this.ShadowWidth = 10;
            this.ShowShadow = true;
            this.Radius = 5;
            // Attached in the base constructor, so it runs before Load handlers added by subclass
            // constructors; a subclass that sets Title on Load therefore finds the header already
            // built.
            this.Load += FrmActivateInput_Load;
        }

        private void FrmActivateInput_Load(object sender, EventArgs e)
        {
            CreateHeaderPanel();
            CreateBodyPanel();
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                headerLabel.Text = title;
                SetTitleLocation();
            }
        }

        /// <summary>
        /// Holds whatever SetActivateModel last received; subclasses can override that method to
        /// react to the new model.
        /// </summary>
        public ActivateModel ActivateModel
        {
            get;protected set;
        }

        public virtual void SetActivateModel(ActivateModel activateModel)
        {
            ActivateModel = activateModel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        protected void CreateHeaderPanel()
        {
            DSkinPanel header = new DSkinPanel();
            header.BackColor = Color.FromArgb(82, 167, 251);
            header.Width = this.Width;
            header.Height = HeaderPanelHeight;
            header.Location = new Point(0, 0);
            header.MouseDown += Header_MouseDown;
            header.MouseMove += Header_MouseMove;
            header.MouseUp += Header_MouseUp;
            Controls.Add(header);

            CreateHeaderControl(header);
        }

        protected void CreateBodyPanel()
        {
            DSkinPanel body = new DSkinPanel();
            body.BackColor = Color.White;
            // 244 - 50 = 194, the height the activation user controls are sized to.
            body.Height = this.Height-HeaderPanelHeight;
            body.Width = this.Width;
            body.Location = new Point(0, HeaderPanelHeight);
            Controls.Add(body);

            CreateBodyControl(body);
           
        }

        protected virtual void CreateHeaderControl(DSkinPanel header)
        {
            PictureBox pic = new PictureBox();
            pic.Cursor = Cursors.Hand;
            // With the 19 px image at x = 388 the close target ends at 407, inside the 426 px
            // width, and y = 16 places it near the vertical middle of the 50 px header.
            pic.Location = new Point(388, 16);
            pic.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.close;
            pic.Width = pic.Height = 19;
            pic.Click += LbClose_Click;
            header.Controls.Add(pic);


            headerLabel = new DSkinLabel();
            headerLabel.Font = new Font("微软雅黑", 13.5f);
            headerLabel.Text = title;
            headerLabel.ForeColor = Color.White;
            headerLabel.AutoSize = true;
            headerLabel.TextAlign = ContentAlignment.MiddleCenter;
            header.Controls.Add(headerLabel);
            SetTitleLocation();
        }

        private void LbClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected virtual void CreateBodyControl(DSkinPanel body)
        {

        }

        private void SetTitleLocation()
        {
            // Centres against the form width, which equals the header width; a label 100 wide and
            // 24 high lands at ((426 - 100) / 2, (50 - 24) / 2) = (163, 13).
            headerLabel.Location = new Point((this.Width - headerLabel.Width) / 2, (50 - headerLabel.Height) / 2);
        }

        private Point currentPosition;
        private bool isMouseDown = false;
        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            // MousePosition is in screen coordinates, so the deltas computed during the drag stay
            // valid while the form itself moves.
            if (e.Button == MouseButtons.Left)
            {
                currentPosition = MousePosition;//设置初始鼠标指针位置
                isMouseDown = true;
            }

        }

        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // Moves in increments: if the pointer goes from (500, 300) to (510, 305), the form
                // shifts by (10, 5), and that point becomes the new reference.
                Point pt = new Point(MousePosition.X - currentPosition.X, MousePosition.Y - currentPosition.Y);
                currentPosition = MousePosition;
                this.Location = new Point(this.Location.X + pt.X, this.Location.Y + pt.Y);
            }
        }

        private void Header_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a left-button release ends the drag, matching the check on press.
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;
                currentPosition = new Point();
            }
        }
    }
}
