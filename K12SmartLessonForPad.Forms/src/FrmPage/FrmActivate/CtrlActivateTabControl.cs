/*
 * Draws a two-tab header, one tab per ActivateTabType value, above a content panel that callers
 * fill through ContentPanel. The panels, labels and underlines are all created in the Load
 * handler, which ends by selecting the software tab. Clicking a tab label shows that tab's
 * underline, hides the other one and raises OnTabChanged with the tab's type. The control itself
 * never swaps what is in the content panel, so a subscriber has to do that.
 */
namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    using DSkin.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CtrlActivateTabControl : DSkinUserControl
    {
        private IContainer components;
        private DSkinPanel headerPanel;
        private DSkinPanel contentPanel;
        private DSkinLabel softwareUnderline;
        private DSkinLabel cloudUnderline;
        /// <summary>
        /// Raised on every tab click, even when that tab is already selected, and once during Load
        /// for the initial software selection.
        /// </summary>
        public event Action<ActivateTabType> OnTabChanged;

        public CtrlActivateTabControl()
        {
            this.InitializeComponent();
            base.Width = 0x1aa;
            base.Height = 0xf4;
            this.BackColor = Color.White;
            base.Load += new EventHandler(this.CtrlActivateTabControl_Load);
        }

        private void CloudActivate_Click(object sender, EventArgs e)
        {
            this.softwareUnderline.Visible = false;
            this.cloudUnderline.Visible = true;
            Action<ActivateTabType> onTabChanged = this.OnTabChanged;
            if (onTabChanged != null)
            {
                onTabChanged(ActivateTabType.Cloud);
            }
        }

        private void CreateContainer()
        {
            this.headerPanel = new DSkinPanel();
            this.contentPanel = new DSkinPanel();
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Height = 50;
            this.contentPanel.Dock = DockStyle.Fill;
        }

        private DSkinLabel CreateLabel(string text)
        {
            DSkinLabel label = new DSkinLabel();
            label.Font = new Font("微软雅黑", 13.5f);
            label.Text = text;
            return label;
        }

        private DSkinLabel CreateUnderline()
        {
            DSkinLabel label = new DSkinLabel();
            // A 56×2 black bar that is centered under its label and toggled visible to mark the
            // active tab.
            label.Width = 0x38;
            label.Height = 2;
            label.BackColor = Color.Black;
            return label;
        }

        private void CtrlActivateTabControl_Load(object sender, EventArgs e)
        {
            this.CreateContainer();
            DSkinLabel label = this.CreateLabel("软件激活");
            label.Click += new EventHandler(this.SoftwareActivate_Click);
            DSkinLabel label2 = this.CreateLabel("云教室激活");
            label2.Click += new EventHandler(this.CloudActivate_Click);
            this.softwareUnderline = this.CreateUnderline();
            this.cloudUnderline = this.CreateUnderline();
            this.headerPanel.Controls.Add(label);
            this.headerPanel.Controls.Add(label2);
            this.headerPanel.Controls.Add(this.softwareUnderline);
            this.headerPanel.Controls.Add(this.cloudUnderline);
            // WinForms docks children in reverse z-order, so adding the fill panel before the
            // header lets the header claim its 50-pixel top strip first and the content panel fill
            // the rest.
            base.Controls.Add(this.contentPanel);
            base.Controls.Add(this.headerPanel);
            int num = 20;
            // The tabs sit 20 pixels either side of the header's middle: with a 426-wide header
            // the software label ends at x = 193 and the cloud label starts at x = 233, both
            // vertically centered in the 50-pixel height.
            label.Location = new Point(((this.headerPanel.Width / 2) - label.Width) - num, (this.headerPanel.Height - label.Height) / 2);
            label2.Location = new Point((this.headerPanel.Width / 2) + num, (this.headerPanel.Height - label.Height) / 2);
            int num2 = label.Location.X + (label.Width / 2);
            int num3 = label2.Location.X + (label2.Width / 2);
            // Each underline is centered on its label's midpoint and placed 3 pixels below the
            // label's bottom edge.
            this.softwareUnderline.Location = new Point(num2 - (this.softwareUnderline.Width / 2), label.Location.Y + label.Height + 3);
            this.cloudUnderline.Location = new Point(num3 - (this.cloudUnderline.Width / 2), label2.Location.Y + label2.Height + 3);
            // Runs last because it touches both underlines, which must already exist; it also
            // tells subscribers registered before Load that the software tab is active.
            this.SoftwareActivate_Click(null, null);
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

        private void SoftwareActivate_Click(object sender, EventArgs e)
        {
            this.softwareUnderline.Visible = true;
            this.cloudUnderline.Visible = false;
            Action<ActivateTabType> onTabChanged = this.OnTabChanged;
            if (onTabChanged != null)
            {
                onTabChanged(ActivateTabType.Software);
            }
        }

        public DSkinPanel ContentPanel
        {
            // contentPanel is created in Load, so this returns null until the control has loaded.
            get
            {
                return this.contentPanel;
            }
        }

        public enum ActivateTabType
        {
            Software,
            Cloud
        }
    }
}
