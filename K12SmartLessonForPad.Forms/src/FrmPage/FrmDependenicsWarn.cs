/*
 * Shows a warning that a media SDK dependency is missing and offers to download it. The
 * constructor flag picks one of two button layouts, which the Load handler builds in code inside
 * the white panel. Download handlers open downloadUrl in Internet Explorer and close the form.
 * "不再提示" stores the choice through CustomerSettingManager and closes. The context menu copies the
 * same address to the clipboard.
 */
using DSkin.Forms;
using DSkin.Controls;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Drawing;
using System.Windows.Forms;


namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmDependenicsWarn : DSkinForm
    {
        private string downloadUrl = "http://downloads.example/Intel_Media_SDK_2017_R1.msi";

        string warnTipMsg1 = "检测到本机未安装IntelMediaSDK,可能会导致【大屏广播】功能无法使用，请下载安装。";
        string warnTipMsg2 = "请下载并安装IntelMediaSDK";

        /// <summary>
        /// Chooses the layout in FrmDependenicsWarn_Load: true adds a download and a "不再提示" button,
        /// false adds only a centered download button.
        /// </summary>
        private bool isTip = true;

        public FrmDependenicsWarn(bool isTip)
        {
            InitializeComponent();

            // Load fires only when the form is shown, so the isTip assignment below still takes
            // effect before the buttons are built.
            this.Load += FrmDependenicsWarn_Load;
            this.isTip = isTip;
        }

        private void FrmDependenicsWarn_Load(object sender, EventArgs e)
        {
            if (isTip)
            {
                lbContent.Text = warnTipMsg1;

                //下载按钮
                var downBtn = CreateButton("下载安装");
                //取消按钮
                var cancelBtn = CreateButton("不再提示");
                //间隔
                var gaps = (this.Width / 2 - downBtn.Width) / 2;

                //下载按钮 - 点击
                downBtn.Click += pb_confirm_Click;
                // Each button sits centered in its half of the form; for a width of 350, gaps =
                // (175 - 150) / 2 = 12, so the download button lands at x = 188 and y = 200 - 39 -
                // 30 = 131.
                downBtn.Location = new Point(this.Width- downBtn.Width-gaps, dSkinPanel1.Height - downBtn.Height - 30);
                this.dSkinPanel1.Controls.Add(downBtn);

                //取消按钮 - 点击
                cancelBtn.Click += BtnCancel_Click;
                // Using downBtn.Height is fine here because CreateButton gives both buttons the
                // same 39-pixel height.
                cancelBtn.Location = new Point(gaps, dSkinPanel1.Height - downBtn.Height - 30);
                this.dSkinPanel1.Controls.Add(cancelBtn);
            }
            else
            {
                lbContent.Text = warnTipMsg2;

                //下载按钮
                var downBtn = CreateButton("下载安装");

                //下载按钮 - 点击
                downBtn.Click += pb_confirm_Click;
                // Centered horizontally; for a width of 350 this gives x = (350 - 150) / 2 = 100.
                downBtn.Location = new Point((this.Width-downBtn.Width)/2, dSkinPanel1.Height - downBtn.Height - 30);
                this.dSkinPanel1.Controls.Add(downBtn);
            }
           

        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // The setting is stored before closing, so it is kept even though the form goes away
            // right after.
            CustomerSettingManager.SetBroadcastWarn(true);
            this.Close();
        }

        private void pb_confirm_Click(object sender, EventArgs e)
        {

            // Process.Start throws if the browser cannot be started, and in that case Close below
            // is not reached.
            System.Diagnostics.Process.Start("iexplore", downloadUrl);
            this.Close();

        }

        private void tb_DownLoadLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                System.Diagnostics.Process.Start("iexplore", downloadUrl);
            }
        }

        /// <summary>
        /// 创建一个dskin按钮
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private DSkinButton CreateButton(string content)
        {
            DSkinButton button = new DSkinButton();
            button.IsPureColor = true;
            button.Size = new System.Drawing.Size(150, 39);
            button.BaseColor = Color.White;
            button.ButtonBorderColor = System.Drawing.Color.FromArgb(82, 167, 251); ;
            button.ButtonBorderWidth = 1;
            button.Radius = 40;
            button.ForeColor = StyleConstants.TextGreyColor;
            button.TextInnerPadding = new Padding(0, 5, 0, 0);
            button.Font = new Font("微软雅黑", 12f);
            // This default spot is overwritten by the Load handler, which sets the real Location
            // for each button.
            button.Location = new Point(91, dSkinPanel1.Height - button.Height - 30);
            button.Text = content;
            return button;
        }

        private void Pb_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void LbDownload_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip1.Show(Control.MousePosition);
            }
        }

        private void 复制ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // SetDataObject(object) places the text without keeping it on the clipboard after the
            // application exits.
            Clipboard.SetDataObject(downloadUrl);
        }
    }
}
