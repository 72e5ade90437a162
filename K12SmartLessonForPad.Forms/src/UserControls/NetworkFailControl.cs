using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// 网络连接失败时代替二维码显示。MainForm 按控件名 "NetworkFailControl" 判断它是否已显示。
    /// </summary>
    public partial class NetworkFailControl : UserControl
    {
        public NetworkFailControl()
        {
            InitializeComponent();
        }
    }
}
