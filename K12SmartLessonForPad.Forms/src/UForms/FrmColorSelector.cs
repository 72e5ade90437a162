/*
 * Shows a borderless, always-on-top popup with a vertical column of four round color swatches and
 * reports the tapped one through OnColorChanged. The swatches are built in the Load handler. Each
 * is a 50-high row holding a single 20×20 button whose BaseColor stores the color, and the click
 * handler reads that color back from the row's first child. Closing and deactivation only hide the
 * form, so one instance can be shown again and again and keeps its subscribers.
 */
using DSkin.DirectUI;
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UForms
{
    public partial class FrmColorSelector : DSkin.Forms.DSkinForm
    {
        /// <summary>
        /// Raised with the chosen swatch's color just before the popup hides. Subscribers stay
        /// attached across shows because the form is never really closed.
        /// </summary>
        public event System.Action<Color> OnColorChanged;
        public FrmColorSelector()
        {
            InitializeComponent();
            this.Load += FrmColorSelector_Load;
            this.FormClosing += FrmColorSelector_FormClosing;
            this.Deactivate += FrmColorSelector_Leave;
            // Overrides the designer height. The width is set later in Load to 76.
            this.Height = 208;
            this.TopMost = true;
        }

        /// <summary>
        /// Deactivate is routed here, so clicking outside the popup dismisses it without a
        /// selection.
        /// </summary>
        private void FrmColorSelector_Leave(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void FrmColorSelector_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close keeps the form and its built swatches alive, so a close request
            // only hides it.
            e.Cancel = true;
            this.Hide();
        }
        private void FrmColorSelector_Load(object sender, EventArgs e)
        {
            this.Width = 76;
            this.BackgroundImage = Properties.Resources.colorbg;
            this.BackgroundImageLayout = ImageLayout.Stretch;

            var colors = new List<Color>() {
                Color.FromArgb(17,34,51),
                Color.FromArgb(255,59,48),
                Color.FromArgb(0,122,255),
                Color.FromArgb(255,255,0)   ,
            };
            var listBox = new DSkin.Controls.DSkinListBox();
            listBox.Orientation = Orientation.Vertical;
            foreach (var c in colors)
            {
                var item = new DuiBaseControl();
                item.MouseClick += Control_MouseClick;
                item.Height = 50;
                item.Width = this.Width;
                // The row width equals the form width, so this X is 0.
                item.Location = new Point((this.Width - item.Width) / 2, 0);
                var button = new DuiButton();
                button.ShowBorder = true;
                button.ShowButtonBorder = true;
                button.ButtonBorderColor = Color.White;
                button.Radius = 20;
                button.Width = button.Height = 20;
                // Centers the 20×20 button in the 76×50 row: (76-20)/2 = 28 and (50-20)/2 = 15.
                button.Location = new Point((item.Width - button.Width) / 2, (item.Height - button.Height) / 2);
                button.IsPureColor = true;
                button.BaseColor = c;
                item.Controls.Add(button);

                listBox.Items.Add(item);
            }

            listBox.LayoutContent();
            listBox.Width = this.Width;
            // Sizes the list to the total of its rows, 4 × 50 = 200, which fits within the form
            // height of 208.
            listBox.Height = listBox.Items.Sum(p => p.Height);
            this.Controls.Add(listBox);

        }

        private void Control_MouseClick(object sender, DuiMouseEventArgs e)
        {
            try
            {
                var control = sender as DuiBaseControl;
                // Relies on the button being the row's first child, as built in Load.
                var button = control.Controls[0] as DuiButton;

                var color = button.BaseColor;
                OnColorChanged?.Invoke(color);
                this.Hide();

            }
            catch (Exception ex)
            {
                // If anything fails before Hide, the error is logged and the popup stays open.
                LoggerManager.LogInstance.Error(ex);
            }
        }

    }
}
