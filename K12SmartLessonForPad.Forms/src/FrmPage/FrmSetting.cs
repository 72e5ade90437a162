/*
 * Shows a fixed-size settings dialog where the user picks how Office documents are used and the
 * Word image definition level, and from which a separate answer-device entry dialog can be opened.
 * The designer code builds only the blue header, the close icon and a grey container panel. The
 * labels, combo boxes and buttons are created when the form loads and added to that panel. Each
 * combo box starts on the number read from CustomerSettingManager, or on its first entry when that
 * number has no match. Choices are written back only by the confirm button; cancel and the close
 * icon just close the form.
 */
using DSkin.Controls;
using DSkin.Forms;
using K12SmartLessonForPad.Forms.FrmPage.LocalAdapterBind;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmSetting : DSkinForm
    {
        /// <summary>
        /// Assigned only in CreateOfficeTypeSettingControl during Load, so it stays null until the
        /// form has loaded; BtnOk_Click reads it without a null check.
        /// </summary>
        private ComboBox officeComboBox;
        private ComboBox wordComboBox;
        public FrmSetting()
        {
            InitializeComponent();
            // The runtime controls are built in Load rather than here, so they exist only once the
            // form is about to be shown.
            this.Load += FrmSetting_Load;
        }

        private void FrmSetting_Load(object sender, EventArgs e)
        {
            // Each builder places its controls at absolute coordinates inside panelcontainer, in
            // rows at about y 21–30, 78–80, 137–139 and 180, so this call order does not change
            // the layout.
            CreateOfficeTypeSettingControl();
            CreateWordSettingControl();
            CreateAdapterControl();
            CreateButton();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 控制Office使用方式
        /// </summary>
        private void CreateOfficeTypeSettingControl()
        {
            Label label1 = new Label();
            label1.Text = "Office使用方式";
            label1.Font = new Font("微软雅黑", 10F);
            label1.ForeColor = Color.FromArgb(102, 102, 102);
            label1.Location = new Point(15, 30);
            label1.AutoSize = true;
            //
            // officeComboBox
            //
            officeComboBox = new System.Windows.Forms.ComboBox();
            this.officeComboBox.Width = 282;
            this.officeComboBox.Location = new System.Drawing.Point(124, 21);
            this.officeComboBox.DisplayMember = "Name";
            this.officeComboBox.ValueMember = "Value";
            this.officeComboBox.Font = new System.Drawing.Font("微软雅黑", 10F);
            // Each Value is a digit string matching the number CustomerSettingManager stores, and
            // BtnOk_Click parses it back to an int.
            List<ComboxItem> datasource = new List<ComboxItem>();
            datasource.Add(new ComboxItem("使用微软Office（推荐）", "1"));
            datasource.Add(new ComboxItem("使用微软Office和WPS Office", "2"));
            datasource.Add(new ComboxItem("Office显示正常但Pad长时间无法显示时使用", "3"));
            this.officeComboBox.Items.AddRange(datasource.ToArray());
            // SelectionChangeCommitted is raised only by user selection, so attaching it before
            // the SelectedItem assignment below does not trigger it.
            officeComboBox.SelectionChangeCommitted += OfficeComboBox_SelectionChangeCommitted;
            int type = CustomerSettingManager.GetOfficeUsageType();
            // The stored int is compared as text. For example, a stored 3 selects the third entry,
            // while a stored 5 matches nothing and falls through to the first entry ("1").
            var lastItem = datasource.FirstOrDefault(p => p.Value == type.ToString());
            if (lastItem != null)
            {
                this.officeComboBox.SelectedItem = lastItem;
            }
            else
            {
                this.officeComboBox.SelectedItem = datasource[0];
            }

            this.panelcontainer.Controls.Add(label1);
            this.panelcontainer.Controls.Add(this.officeComboBox);
        }
        /// <summary>
        /// 控制Word的图片展示
        /// </summary>
        private void CreateWordSettingControl()
        {
            Label label1 = new Label();
            label1.Text = "Word图片设置";
            label1.Font = new Font("微软雅黑", 10F);
            label1.ForeColor = Color.FromArgb(102, 102, 102);
            label1.Location = new Point(15, 80);
            label1.AutoSize = true;
            //
            // wordComboBox
            //
            wordComboBox = new System.Windows.Forms.ComboBox();
            this.wordComboBox.Width = 282;
            this.wordComboBox.Location = new System.Drawing.Point(124, 78);
            this.wordComboBox.DisplayMember = "Name";
            this.wordComboBox.ValueMember = "Value";
            this.wordComboBox.Font = new System.Drawing.Font("微软雅黑", 10F);
            List<ComboxItem> datasource = new List<ComboxItem>();
            datasource.Add(new ComboxItem("标清", "2"));
            datasource.Add(new ComboxItem("高清", "3"));
            datasource.Add(new ComboxItem("超清", "4"));
            this.wordComboBox.Items.AddRange(datasource.ToArray());
            int type = CustomerSettingManager.GetWordDefinitionType();
            // A stored 1 matches none of "2", "3" or "4", so 标清 is shown, and pressing confirm
            // would then save 2 in its place.
            var lastItem = datasource.FirstOrDefault(p => p.Value == type.ToString());
            if (lastItem != null)
            {
                this.wordComboBox.SelectedItem = lastItem;
            }
            else
            {
                this.wordComboBox.SelectedItem = datasource[0];
            }
            wordComboBox.SelectionChangeCommitted += WordComboBox_SelectionChangeCommitted;

            this.panelcontainer.Controls.Add(label1);
            this.panelcontainer.Controls.Add(this.wordComboBox);
        }

        /// <summary>
        /// 答题器对应信息录入
        /// </summary>
        private void CreateAdapterControl()
        {
            Label label1 = new Label();
            label1.Text = "答题器信息录入";
            label1.Font = new Font("微软雅黑", 10F);
            label1.ForeColor = Color.FromArgb(102, 102, 102);
            label1.Location = new Point(15, 139);
            label1.AutoSize = true;
            // A plain white panel with a full-size centred label stands in for a button; the click
            // is handled on the label, which covers the whole 60×30 panel.
            Panel panel1 = new Panel();
            panel1.Width = 60;
            panel1.Height = 30;
            panel1.BackColor = Color.White;
            panel1.Location = new Point(124, 137);
            Label label2 = new Label();
            label2.AutoSize = false;
            label2.Width = panel1.Width;
            label2.Height = panel1.Height;
            label2.Text = "录入";
            label2.BackColor = Color.White;
            label2.TextAlign = ContentAlignment.MiddleCenter;
            label2.Click += T_Click;

            panel1.Controls.Add(label2);
            this.panelcontainer.Controls.Add(label1);
            this.panelcontainer.Controls.Add(panel1);
        }

        /// <summary>
        /// Confirm sits at x 233 and cancel at x 24, each 140 wide, on the same y 180 row of the
        /// 426-wide panel.
        /// </summary>
        private void CreateButton()
        {
            DSkinButton button2 = new DSkinButton();
            button2.IsPureColor = true;
            button2.Size = new Size(140, 45);
            button2.BaseColor = StyleConstants.ButtonBlueColor;
            button2.ButtonBorderColor = StyleConstants.ButtonBlueColor;
            button2.ButtonBorderWidth = 1;
            button2.Location = new Point(233, 180);
            button2.Text = "确定";
            button2.Radius = 40;
            button2.ForeColor = Color.White;
            button2.TextInnerPadding = new Padding(0, 5, 0, 0);
            button2.Font = new Font("微软雅黑", 12F);
            button2.Click += BtnOk_Click;
            DSkinButton button1 = new DSkinButton();
            button1.Size = new Size(140, 45);
            button1.IsPureColor = true;
            button1.BaseColor = Color.White;
            button1.ButtonBorderColor = Color.Gray;
            button1.ButtonBorderWidth = 1;
            button1.TextInnerPadding = new Padding(0, 5, 0, 0);
            button1.Text = "取消";
            button1.ForeColor = Color.Black;
            button1.Radius = 40;
            button1.Location = new Point(24, 180);
            button1.Font = new Font("微软雅黑", 12F);
            button1.Click += BtnCancel_Click;

            this.panelcontainer.Controls.Add(button2);
            this.panelcontainer.Controls.Add(button1);

        }

        /// <summary>
        /// Clears the text highlight that the editable combo box leaves after a pick and repaints
        /// it; the selected item itself is unchanged.
        /// </summary>
        private void OfficeComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            (sender as ComboBox).SelectionLength = 0;
            (sender as ComboBox).Refresh();
        }

        private void WordComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            (sender as ComboBox).SelectionLength = 0;
            (sender as ComboBox).Refresh();
        }

        /// <summary>
        /// Opens the entry dialog modally, so the settings form is blocked until it closes; nothing
        /// here reads its result, and it does not depend on confirm or cancel.
        /// </summary>
        private void T_Click(object sender, EventArgs e)
        {
            FrmAdapterBindMain frmAdapterBindMain = new FrmAdapterBindMain();
            frmAdapterBindMain.ShowDialog();
        }

        /// <summary>
        /// Closes without saving, so any combo box changes are discarded and the next open reloads
        /// the stored values.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Each Value defined above is a digit string, so int.Parse succeeds for any listed item;
        /// if nothing is selected, that setting is left as stored.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            ComboxItem officeItem = this.officeComboBox.SelectedItem as ComboxItem;
            if (officeItem != null)
                CustomerSettingManager.SetOfficeUsageType(int.Parse(officeItem.Value));
            ComboxItem wordItem = this.wordComboBox.SelectedItem as ComboxItem;
            if (wordItem != null)
                CustomerSettingManager.SetWordDefinitionType(int.Parse(wordItem.Value));
            this.Close();
        }

        #region 组件
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is null unless the designer adds a container, so the check guards that
            // case before the base form releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSetting));
            this.lbHeader = new System.Windows.Forms.Label();
            this.panelcontainer = new DSkin.Controls.DSkinPanel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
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
            this.panelcontainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.panelcontainer.Location = new System.Drawing.Point(0, 50);
            this.panelcontainer.Name = "panelcontainer";
            this.panelcontainer.RightBottom = ((System.Drawing.Image)(resources.GetObject("panelcontainer.RightBottom")));
            this.panelcontainer.Size = new System.Drawing.Size(426, 244);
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
        private System.Windows.Forms.Label lbHeader;
        /// <summary>
        /// Hosts every runtime-created control; it sits at y 50 and is 244 high, so together with
        /// the 50-pixel header it fills the 294-pixel client area.
        /// </summary>
        private DSkinPanel panelcontainer;
        /// <summary>
        /// The close icon, wired to btnClose_Click, which closes without saving like cancel.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox2;
        #endregion

        /// <summary>
        /// A combo box entry: Name is the text the user sees, and Value is the numeric setting as a
        /// string.
        /// </summary>
        public class ComboxItem
        {
            public ComboxItem(string name, string value)
            {
                this.Name = name;
                this.Value = value;
            }
            public string Name { get; set; }
            public string Value { get; set; }
        }
    }
}
