/*
 * Borderless form that manages the local adapter binding list. Sizing and building the controls
 * wait for Load: a 50-pixel header with a title and close icon, a 40-pixel toolbar with import,
 * template download and add buttons, then the list control below them. The add and import paths
 * both replace the list's source and then persist that same list through
 * AdapterBindTemplateManager.Instance.Save, so the displayed and saved data match. Download asks
 * the manager to export and reports the outcome in a small message box. Positions are absolute and
 * derived from base.Width, so the width must be set before any Create method runs.
 */
using DSkin.Controls;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.LocalAdapterBind
{
    public class FrmAdapterBindMain : DSkin.Forms.DSkinForm
    {
        AdapterBindListboxControl mlistbox;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Layout is deferred to Load, where the final size is set before the controls are
        /// positioned.
        /// </summary>
        public FrmAdapterBindMain()
        {
            InitializeComponent();

            this.Load += Form1_Load;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Set before the Create calls because the header, toolbar and right-side controls read
            // base.Width; the height 620 replaces the 600 client height from InitializeComponent.
            base.Width = 1000;
            base.Height = 620;
            base.ShowShadow = true;

            CreateHeader();
            CreateToolBar();
            CreateListbox();
        }

        void CreateHeader()
        {
            var headerControl = new DSkinPanel();
            headerControl.Width = base.Width;
            headerControl.Height = 50;

            var lbTitle = new DSkinLabel();
            lbTitle.Font = new Font("微软雅黑", 13);
            lbTitle.Dock = DockStyle.Fill;
            lbTitle.TextAlign = ContentAlignment.MiddleCenter;
            lbTitle.Text = "答题器信息";

            var pb = new DSkinPictureBox();
            pb.Width = pb.Height = 17;
            pb.Image = Properties.Resources.ic_close_1x;
            // With a width of 1000 the icon sits at x 960; y 17 leaves 17 pixels above and 16
            // below the 17-pixel icon in the 50-pixel header.
            pb.Location = new Point(base.Width - 40, 17);
            pb.Click += Pb_Click; ;
            pb.SizeMode = PictureBoxSizeMode.StretchImage;

            headerControl.Controls.Add(pb);
            headerControl.Controls.Add(lbTitle);
            base.Controls.Add(headerControl);
        }

        void CreateToolBar()
        {
            var toolBar = new DSkinPanel();
            toolBar.Height = 40;
            toolBar.Location = new Point(0, 50);
            toolBar.Width = base.Width;


            var btnImport = new DSkinButton();
            btnImport.IsPureColor = true;
            btnImport.Width = 98;
            btnImport.Height = 30;
            btnImport.Location = new Point(20, 0);
            btnImport.BaseColor = Color.FromArgb(98, 180, 251);
            btnImport.ButtonBorderColor = Color.FromArgb(58, 157, 242);
            btnImport.Font = new Font("微软雅黑", 9);
            btnImport.ForeColor = Color.White;
            btnImport.Text = "批量导入";
            btnImport.Click += BtnImport_Click;

            var btnDownload = new DSkinButton();
            btnDownload.IsPureColor = true;
            btnDownload.Width = 98;
            btnDownload.Height = 30;
            btnDownload.Location = new Point(128, 0);
            btnDownload.BaseColor = Color.White;
            btnDownload.ButtonBorderColor = Color.FromArgb(216, 216, 216);
            btnDownload.Font = new Font("微软雅黑", 9);
            btnDownload.ForeColor = Color.FromArgb(102, 102, 102);
            btnDownload.Text = "下载模板";
            btnDownload.Click += BtnDownload_Click;

            var btnAddAdapter = new DSkinButton();
            btnAddAdapter.IsPureColor = true;
            btnAddAdapter.Width = 98;
            btnAddAdapter.Height = 30;
            // Right-aligned with a 20-pixel margin: 1000 - 98 - 20 = 882.
            btnAddAdapter.Location = new Point(base.Width - btnAddAdapter.Width - 20, 0);
            btnAddAdapter.BaseColor = Color.White;
            btnAddAdapter.ButtonBorderColor = Color.FromArgb(216, 216, 216);
            btnAddAdapter.Font = new Font("微软雅黑", 9);
            btnAddAdapter.ForeColor = Color.FromArgb(102, 102, 102);
            btnAddAdapter.Text = "新增答题器";
            btnAddAdapter.Click += BtnAddAdapter_Click;


            toolBar.Controls.Add(btnImport);
            toolBar.Controls.Add(btnDownload);
            toolBar.Controls.Add(btnAddAdapter);

            base.Controls.Add(toolBar);
        }

        void CreateListbox()
        {
            mlistbox = new AdapterBindListboxControl();
            // y 90 places the list directly under the header (0 to 50) and the toolbar (50 to 90).
            mlistbox.Location = new Point(0, 90);

            base.Controls.Add(mlistbox);
        }

        private void BtnAddAdapter_Click(object sender, EventArgs e)
        {
            // The dialog receives the list's live Source collection.
            FrmAddOrEdit frm = new FrmAddOrEdit(mlistbox.Source);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // After OK, whatever Source then holds is sorted by Number, shown again and saved
                // in that same order.
                var source = mlistbox.Source.OrderBy( p=> p.Number).ToList();
                mlistbox.SetSource(source);

                AdapterBindTemplateManager.Instance.Save(source);
            }
        }

        private void BtnDownload_Click(object sender, EventArgs e)
        {
            // Export returns a nullable bool: null returns with no message, true shows the success
            // box and false the failure box.
            var result = AdapterBindTemplateManager.Instance.Export();
            if (result == null)
                return;
            if (result == true)
                FrmSmallMessageBox.ShowDialog("导出成功", "导出成功", "导出成功", FrmMessageBox.MessageboxType.OK, true);
            else
                FrmSmallMessageBox.ShowDialog("导出失败", "导出失败", "导出失败", FrmMessageBox.MessageboxType.OK, true);
        }

        private void BtnImport_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog();
            dlg.Title = "请选择绑定名单";
            dlg.Filter = "Excel表格|*.xls;*.xlsx";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Any exception from Import, SetSource or Save is caught and its message shown; if
                // Import throws, the list and saved data stay as they were.
                try
                {
                    var result = AdapterBindTemplateManager.Instance.Import(dlg.FileName);
                    // The imported list replaces the whole source instead of merging with it, and
                    // unlike the add path it is not sorted by Number.
                    mlistbox.SetSource(result);

                    AdapterBindTemplateManager.Instance.Save(result);
                }
                catch (Exception ex)
                {
                    FrmSmallMessageBox.ShowDialog("导入失败", ex.Message, "", FrmMessageBox.MessageboxType.OK, true);
                }
            }
        }

        private void Pb_Click(object sender, EventArgs e)
        {
            // The close icon replaces the system buttons, which InitializeComponent turns off.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Only the container made by InitializeComponent is disposed here; child controls
                // are left to the base class.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 600);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmAdapterBindMain";
            this.ShowInTaskbar = false;
            this.ShowShadow = true;
            this.ShowSystemButtons = false;
            this.Text = "";
            this.ResumeLayout(false);
        }
    }
}
