/*
 * A borderless top-most form that acts as the drop-down list for WifiCombox. Each
 * NetworkInterfaceInfo becomes a 30-pixel row in a DSkinListBox holding a check-mark label, a
 * host-name label and a Wi-Fi or wired icon, with the model kept in the row's Tag. SetChecked
 * moves the check mark, stores the interface id through CustomerSettingManager and raises
 * OnItemSelected. Losing activation collapses the owning combo, and a model's
 * OnWifiConnectedChanged refreshes its row, switching to the UI thread when needed.
 */
using DSkin.Controls;
using DSkin.DirectUI;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Properties;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DSkin;

namespace K12SmartLessonForPad.Forms.UserControls.WifiCombox
{
    public partial class WifiListbox : System.Windows.Forms.Form
    {
        public event Action<NetworkInterfaceInfo> OnItemSelected;
        /// <summary>
        /// The owning combo, used only to collapse it when this form is deactivated.
        /// </summary>
        WifiCombox mParent;
        int maxHeight = 300;
        public WifiListbox(WifiCombox parent)
        {
            InitializeComponent();
            mParent = parent;
            Lb_Content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(Lb_Content);
            Lb_Content.ShowScrollBar = true;

            // Clicking any other window deactivates this one, which closes the drop-down.
            this.Deactivate += WifiListbox_Deactivate;
        }

        void WifiListbox_Deactivate(object sender, EventArgs e)
        {
            mParent.Collapse();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list box already exists when
        /// the constructor docks and adds it.
        /// </summary>
        DSkinListBox Lb_Content = new DSkinListBox();
        /// <summary>
        /// 创建列表项，返回列表项的高度
        /// </summary>
        public int CreateListboxItem(NetworkInterfaceInfo model)
        {
            DuiBaseControl control = new DuiBaseControl();
            // Width is taken from the form at the time the row is created, 325 with the designer's
            // client size.
            control.Width = this.Width;
            control.Height = 30;
            control.Tag = model;
            control.MouseEnter += (object d, System.Windows.Forms.MouseEventArgs e) =>
            {
                control.BackColor = System.Drawing.Color.LightGray;
            };
            control.MouseLeave += (object d, EventArgs e) =>
            {
                control.BackColor = System.Drawing.Color.Transparent;
            };
            control.MouseUp += (object d, DuiMouseEventArgs e) =>
            {
                // The sender is the row itself, so clicking a row checks it.
                SetChecked(d as DuiBaseControl);
            };
            // Every row's model is watched; the handler finds its row again by InterfaceId.
            model.OnWifiConnectedChanged += Model_OnWifiConnectedChanged;
            // Must remain the first child: SetChecked reads Controls[0] as this label to place or
            // clear the check mark.
            DuiLabel label = new DuiLabel();            
            label.Width = 30;
            label.Height = control.Height;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.ForeColor = Color.Green;


            DuiLabel contentLabel = new DuiLabel();            
            contentLabel.Width = 30;
            contentLabel.Height = 15;
            contentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            contentLabel.Text = model.HostName;
            // Replaces the width of 30 set above; with a 325-pixel form the name gets 245 pixels.
            contentLabel.Width = this.Width - 80;
            contentLabel.Location = new System.Drawing.Point(30, 8);
            contentLabel.AutoSize = false;
            contentLabel.AutoEllipsis = true;
            contentLabel.Name = "contentLabel";
            DuiPictureBox wifiIcon = new DuiPictureBox();
            wifiIcon.Width = 13;
            wifiIcon.Height = 13; 
            if (model.IsWifi)
            {
                wifiIcon.Image = Resources.wifi;
            }
            else
            {
                wifiIcon.Image = Resources.youxian;
            }
            wifiIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // Puts the icon 20 pixels from the right edge, X 305 for a 325-pixel form.
            wifiIcon.Location = new Point(this.Width-20, 7);

            control.Controls.Add(label);
            control.Controls.Add(contentLabel);
           control.Controls.Add(wifiIcon);

           Lb_Content.Items.Add(control);
           // The list box grows to the total row height, so three rows make it 90 pixels.
           Lb_Content.Height = Lb_Content.Items.Sum(p => p.Height);
           Lb_Content.LayoutContent();

           return control.Height;
        }
        /// <summary>
        /// 列表项
        /// </summary>
        public List<DuiBaseControl> Items 
        {
            get
            {
                // Returns a new list on each call, so callers can index it but cannot change the
                // list box contents through it.
                return Lb_Content.Items.ToList();
            }
        }

        /// <summary>
        /// The row carrying the check mark; null until the first SetChecked.
        /// </summary>
        DuiBaseControl SelectedItem {get;set;}
        /// <summary>
        /// Clears the mark on the old row and sets it on the new one; a null on either side is
        /// skipped.
        /// </summary>
        void SetChecked(DuiBaseControl oldControl, DuiBaseControl newControl)
        {
            if(oldControl!= null)
            {
                (oldControl.Controls[0] as DuiLabel).Text = "";
            }
            if(newControl != null)
            {
                (newControl.Controls[0] as DuiLabel).Text = "√";
            }
        }

        public void SetChecked(DuiBaseControl control)
        {
            // Does nothing while the list has no rows.
            if (this.Items.Count <= 0)
                return;
            SetChecked(SelectedItem, control);
            SelectedItem = control;
            NetworkInterfaceInfo info = control.Tag as NetworkInterfaceInfo;

            // Stored so that WifiCombox.LoadData checks the same interface the next time it loads.
            CustomerSettingManager.SetSelectedNetworkInterfaceInfoId(info.InterfaceId);
            OnItemSelected?.Invoke(info);
        }  
        
        void Model_OnWifiConnectedChanged(NetworkInterfaceInfo obj)
        {
            if (obj == null)
                return;
            // Handlers may run off the UI thread; Invoke re-enters this method on that thread, and
            // the return stops the body running twice.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { Model_OnWifiConnectedChanged(obj); }));
                return;
            }
            foreach (DuiBaseControl control in Lb_Content.Items)
            {
                var model = control.Tag as NetworkInterfaceInfo;
                if (model == null || model.InterfaceId != obj.InterfaceId)
                    continue;
                foreach(DuiBaseControl item in control.Controls)
                {
                    if(item.Name == "contentLabel")
                    {
                        item.Text = obj.HostName;
                        break;
                    }
                }
                // Replacing the Tag means a later click on this row reports the updated model.
                control.Tag = obj;
                // Raised only when the matching row is checked. WifiCombox then takes
                // it as SelectedItem, refreshes its label and collapses.
                if (control == SelectedItem)
                    OnItemSelected?.Invoke(obj);
            }
        }
    }
}
