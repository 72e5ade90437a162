using K12SmartLessonForPad.Data.Dto.DataCache;
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// 教师端连接成功后的信息：当前网络、授课教师和班级；“断开连接”通过 OnLogout 断开教师端。
    /// </summary>
    public partial class ConnectSuccInfoControl : UserControl
    {
        public event Action OnLogout;

        public ConnectSuccInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示当前网络名称
        /// </summary>
        public void SetHostname(string hostname)
        {
            lb_hostname.Text = "当前网络：" + hostname;
        }

        /// <summary>
        /// 刷新教师和班级信息
        /// </summary>
        public void RefreshInfo()
        {
            lb_teacher.Text = "授课教师：" + CacheDataFactory.TeacherName;
            lb_class.Text = "班级：" + CacheDataFactory.ClassName;
        }

        private void btn_Logout_Click(object sender, EventArgs e)
        {
            OnLogout?.Invoke();
        }
    }
}
