using K12SmartLessonForPad.Data.Dto.DataCache;
using System;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 关于我们：软件名称与版本号（配置项 Version）
    /// </summary>
    public partial class FrmAboutUs : DSkin.Forms.DSkinForm
    {
        public FrmAboutUs()
        {
            InitializeComponent();
            this.Load += FrmAboutUs_Load;
        }

        private void FrmAboutUs_Load(object sender, EventArgs e)
        {
            this.DoubleClickMaximized = false;
            lbVersion.Text = "版本号：" + CacheSetupData.PCVer;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
