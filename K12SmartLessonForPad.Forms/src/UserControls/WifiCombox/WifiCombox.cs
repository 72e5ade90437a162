/*
 * A drop-down picker of network interfaces: a DSkin button shows the selected interface's icon and
 * host name, and a separate top-most WifiListbox form serves as the list. LoadData fills the list
 * from NetworkHelper.GetAllIpAddresses, sizes it, raises OnLoadCompleted, then checks the stored
 * interface or the first row. Each selection in the list is relayed through this control's own
 * handler, which records SelectedItem, re-raises OnItemSelected, collapses and updates the label
 * and icon. Expand places the list form just below this control; Collapse hides it on a second
 * click, on the parent moving, or when the list form loses activation.
 */
using DSkin.Controls;
using DSkin.DirectUI;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Properties;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Utility;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls.WifiCombox
{
    public partial class WifiCombox : UserControl
    {
        /// <summary>
        /// Created once in the constructor and only shown or hidden afterwards, so its rows persist
        /// between openings.
        /// </summary>
        WifiListbox frmWifiListbox;
        /// <summary>
        /// Read by BtnDisplay_MouseUp to decide whether a click opens or closes the list.
        /// </summary>
        bool IsExpanded;
        public NetworkInterfaceInfo SelectedItem { get; private set; }
        private DuiLabel mDisplayLabel;
        private DuiPictureBox mWifiIcon;

        public event Action OnLoadCompleted;
        public event Action<NetworkInterfaceInfo> OnItemSelected;

        public WifiCombox()
        {
            InitializeComponent();
            this.Load += WifiCombox_Load;

            frmWifiListbox = new WifiListbox(this);
            // With a null item, SelectedItem becomes null and the event still fires, but the label
            // and icon keep their previous values.
            frmWifiListbox.OnItemSelected += (NetworkInterfaceInfo d) =>
            {
                SelectedItem = d;
                OnItemSelected?.Invoke(d);
                Collapse();
                if (d != null)
                {
                    mDisplayLabel.Text = d.HostName;
                    // Wi-Fi interfaces get the wifi image, all others the youxian image.
                    if (d.IsWifi)
                    {
                        mWifiIcon.Image = Resources.wifi;
                    }else
                        mWifiIcon.Image = Resources.youxian;
                }
            };
            // Runs after InitializeComponent because the layout below reads BtnDisplay.Width.
            InitComboxControl();
        }

        void InitComboxControl()
        {
            mWifiIcon = new DuiPictureBox();
            mWifiIcon.Size = new System.Drawing.Size(20, 20);
            mWifiIcon.Image = Resources.wifi;
            mWifiIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            mWifiIcon.Location = new System.Drawing.Point(13, 11);
            
            DuiPictureBox mArrowBox = new DuiPictureBox();            
            mArrowBox.Size = new System.Drawing.Size(11, 8);
            mArrowBox.Image = Resources.arrow_down;
            mArrowBox.SizeMode = PictureBoxSizeMode.StretchImage;            
            // Positions are computed once from the width at construction: with the designer width
            // 327 the arrow sits at X 306 and does not move if the control is resized later.
            mArrowBox.Location = new Point(BtnDisplay.Width - 21, 15);

            mDisplayLabel = new DuiLabel();            
            mDisplayLabel.Location = new System.Drawing.Point(44, 13);
            mDisplayLabel.Height = 20;
            mDisplayLabel.TextAlign = ContentAlignment.MiddleLeft;
            // With width 327 and a 20-pixel icon this gives 277; longer host names are cut with an
            // ellipsis.
            mDisplayLabel.Width = BtnDisplay.Width - mWifiIcon.Width - 30;
            mDisplayLabel.AutoEllipsis = true;
            mDisplayLabel.AutoSize = false;

            BtnDisplay.ButtonBorderColor = Color.FromArgb(193, 193, 193);
            this.BtnDisplay.Borders.AllColor = Color.FromArgb(193, 193, 193);
            this.BtnDisplay.Borders.AllWidth = 1;
            BtnDisplay.DUIControls.Add(mWifiIcon);
            BtnDisplay.DUIControls.Add(mDisplayLabel);
            BtnDisplay.DUIControls.Add(mArrowBox);
        }

        void WifiCombox_Load(object sender, EventArgs e)
        {
            // Subscribed at Load because Parent is only set once the control is added; the list is
            // a separate window and would not follow the parent when it moves.
            this.Parent.LocationChanged += Parent_LocationChanged;            
        }

        void Hook_OnMouseActivity(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
            {
                Collapse();
            }
        }


        void Parent_LocationChanged(object sender, EventArgs e)
        {
            if (IsExpanded)
            {
                Collapse();
            }
        }

        private void BtnDisplay_MouseUp(object sender, MouseEventArgs e)
        {
            if (IsExpanded)
            {
                Collapse();
            }
            else
            {
                                Expand();

            }
        }

        public void Expand()
        {
            IsExpanded = true;
            // Example: a form at (100,50) holding this control at (20,40) with height 50 places
            // the list at (120,140), the bottom-left corner of this control.
            var parentLocation = GetParentLocation(this.Parent);
            var thisLocation = this.Location;
            var dropListLocation = new Point(parentLocation.X + thisLocation.X, parentLocation.Y + thisLocation.Y + this.Height);
            frmWifiListbox.Location = dropListLocation;
            frmWifiListbox.Visible = true;
            frmWifiListbox.Show();
  

        }
        public void Collapse()
        {
            IsExpanded = false;
            // Hides rather than closes, so the form and its rows are reused by the next Expand.
            frmWifiListbox.Visible = false;
       }
        public void LoadData()
        {
            var listItems = NetworkHelper.GetAllIpAddresses();
            // Each row reports its height; three interfaces at 30 pixels each make the list 90
            // pixels tall.
            int height = 0;
            listItems.ForEach(p=> 
            {
                height += frmWifiListbox.CreateListboxItem(p);
            });
            frmWifiListbox.Height = height;
            // Raised before any row is checked, so subscribers run before the first
            // OnItemSelected.
            OnLoadCompleted?.Invoke();

            var controls = frmWifiListbox.Items;
            if (controls.Count > 0)
            {
                //选择已有按钮
                if (controls.Count > 1)
                {
                    string selectedId = CustomerSettingManager.GetSelectedNetworkInterfaceInfoId();
                    NetworkInterfaceInfo existed = listItems.FirstOrDefault(p => p.InterfaceId == selectedId);
                    if (existed != null)
                    {
                        // Relies on the rows having been added in listItems order, so the same
                        // index picks the matching row.
                        var index = listItems.IndexOf(existed);
                        if (index >= 0)
                        {
                            frmWifiListbox.SetChecked(controls[index]);
                            return;
                        }
                    }
                }
                // Used when there is one row, no id was stored or the stored interface is no
                // longer present.
                frmWifiListbox.SetChecked(controls.First());
            }

        }

        /// <summary>
        /// Adds p's Location to those of all its ancestors; a control with no parent returns its
        /// own Location.
        /// </summary>
        Point GetParentLocation(Control p)
        {
            var location = p.Location;
            if (p.Parent != null)
            {
                var pLocation = GetParentLocation(p.Parent);
                location = new Point(p.Location.X + pLocation.X, p.Location.Y + pLocation.Y);
            }
            return location;
        }

    }
}
