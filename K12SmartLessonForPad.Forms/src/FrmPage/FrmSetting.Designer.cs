using DSkin.DirectUI;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.UserControls.Settings;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmSetting : DSkin.Forms.DSkinForm
    {
        private OfficeSettingControl _OfficeSettingControl;
        private WordSettingControl _WordSettingControl;
        private DSkin.DirectUI.DuiLabel selectItem;
        private const string ItemOfficeUsageTag = "OfficeUsage";
        private const string ItemWordUsageTag = "WordUsage";
        private System.ComponentModel.IContainer components = null;
        private DSkin.Controls.DSkinPanel panel1;
        private System.Windows.Forms.Label lbHeader;
        private DSkin.Controls.DSkinPanel panelcontainer;
        private System.Windows.Forms.PictureBox pictureBox2;

        public FrmSetting()
        {
            InitializeComponent();

            _OfficeSettingControl = new OfficeSettingControl();
            _WordSettingControl = new WordSettingControl();
            this.Load += FrmSetting_Load;
        }

        private void FrmSetting_Load(object sender, EventArgs e)
        {
            var officeUsageType = CustomerSettingManager.GetOfficeUsageType();

            DuiListBox listbox = new DuiListBox();
            listbox.BackColor = Color.FromArgb(245, 245, 245);
            listbox.Width = panel1.Width;
            listbox.Orientation = Orientation.Horizontal;
            listbox.Items.Add(GetTabListItem("Office使用方式", ItemOfficeUsageTag));
            listbox.Items.Add(GetTabListItem("Word图片质量", ItemWordUsageTag));
            listbox.LayoutContent();
            panel1.DUIControls.Add(listbox);
            var item = listbox.Items.First();
            DuiLabel_MouseClick(item, null);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private DuiLabel GetTabListItem(string text, string tag)
        {
            DuiLabel label = new DuiLabel()
            {
                Text = text,
                Height = 30,
                TextAlign = ContentAlignment.MiddleCenter,
                Width = 120,
                Tag = tag,
                Font = new Font("微软雅黑", 12f),
                Margin = new Padding(10, 0, 10, 0)
            };
            label.MouseClick += DuiLabel_MouseClick;
            return label;
        }

        private void DuiLabel_MouseClick(object sender, DuiMouseEventArgs e)
        {
            if (selectItem != null)
            {
                selectItem.ForeColor = Color.Black;
            }
            DuiLabel label = sender as DuiLabel;
            label.ForeColor = Color.FromArgb(98, 180, 251);
            selectItem = label;
            SwitchToControl(label.Tag.ToString());
        }

        private void SwitchToControl(string tag)
        {
            panelcontainer.Controls.Clear();
            switch (tag)
            {
                case ItemOfficeUsageTag:
                    panelcontainer.Controls.Add(_OfficeSettingControl);
                    break;
                case ItemWordUsageTag:
                    panelcontainer.Controls.Add(_WordSettingControl);
                    break;
            }
        }
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 此方法名必须是 InitializeComponent，系统设计器需要调用此方法
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSetting));
            this.panel1 = new DSkin.Controls.DSkinPanel();
            this.lbHeader = new System.Windows.Forms.Label();
            this.panelcontainer = new DSkin.Controls.DSkinPanel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Location = new System.Drawing.Point(0, 50);
            this.panel1.Name = "panel1";
            this.panel1.RightBottom = ((System.Drawing.Image)(resources.GetObject("panel1.RightBottom")));
            this.panel1.Size = new System.Drawing.Size(426, 30);
            this.panel1.TabIndex = 4;
            // 
            // lbHeader
            // 
            this.lbHeader.Font = new System.Drawing.Font("微软雅黑", 13.5F);
            this.lbHeader.ForeColor = System.Drawing.Color.White;
            this.lbHeader.Location = new System.Drawing.Point(188, 12);
            this.lbHeader.Name = "lbHeader";
            this.lbHeader.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lbHeader.Size = new System.Drawing.Size(60, 30);
            this.lbHeader.TabIndex = 5;
            this.lbHeader.Text = "设置";
            this.lbHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelcontainer
            // 
            this.panelcontainer.BackColor = System.Drawing.Color.Transparent;
            this.panelcontainer.Location = new System.Drawing.Point(0, 80);
            this.panelcontainer.Name = "panelcontainer";
            this.panelcontainer.RightBottom = ((System.Drawing.Image)(resources.GetObject("panelcontainer.RightBottom")));
            this.panelcontainer.Size = new System.Drawing.Size(426, 214);
            this.panelcontainer.TabIndex = 6;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.close;
            this.pictureBox2.Location = new System.Drawing.Point(388, 16);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(19, 19);
            this.pictureBox2.TabIndex = 7;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FrmSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(82)))), ((int)(((byte)(167)))), ((int)(((byte)(251)))));
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(426, 294);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.panelcontainer);
            this.Controls.Add(this.lbHeader);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSetting";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Radius = 5;
            this.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.ShadowWidth = 10;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ShowShadow = true;
            this.ShowSystemButtons = false;
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }

       
        #endregion

    }
}
