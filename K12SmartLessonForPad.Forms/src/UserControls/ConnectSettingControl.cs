using K12SmartLessonForPad.Forms.Models;
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// 连接设置：班级名称（ComputerNameEditor）和网卡选择（WifiCombox）。
    /// 选中网卡后通过 OnItemSelected 通知主窗体开始广播。
    /// </summary>
    public partial class ConnectSettingControl : UserControl
    {
        /// <summary>
        /// 选中网卡（包括 LoadData 自动选中上次使用的网卡）
        /// </summary>
        public event Action<NetworkInterfaceInfo> OnItemSelected;

        public ConnectSettingControl()
        {
            InitializeComponent();
            wifiCombox.OnItemSelected += (NetworkInterfaceInfo d) =>
            {
                OnItemSelected?.Invoke(d);
            };
        }

        /// <summary>
        /// 当前选中的网卡，未选中时为 null
        /// </summary>
        public NetworkInterfaceInfo SelectedItem
        {
            get { return wifiCombox.SelectedItem; }
        }

        /// <summary>
        /// 读取本机网卡并选中上次使用的网卡
        /// </summary>
        public void LoadData()
        {
            wifiCombox.LoadData();
        }

        /// <summary>
        /// 收起网卡下拉列表
        /// </summary>
        public void ClosePopup()
        {
            wifiCombox.Collapse();
        }
    }
}
