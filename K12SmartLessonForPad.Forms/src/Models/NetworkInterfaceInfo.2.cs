using K12SmartLessonForPad.Forms.Utility;
using NativeWifi;
using System;
using System.Net.NetworkInformation;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 网卡信息
    /// </summary>
    public class NetworkInterfaceInfo
    {
        /// <summary>
        /// Raised only for a ConnectionComplete notification, and only if a handler is already
        /// attached when that notification arrives.
        /// </summary>
        public event Action<NetworkInterfaceInfo> OnWifiConnectedChanged;
        /// <summary>
        /// 构造函数
        /// </summary>
        public NetworkInterfaceInfo() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="hostName">wifi名称</param>
        /// <param name="interNetwork">IP地址</param>
        /// <param name="interfaceType">网卡类型</param>
        /// <param name="interfaceId">网卡ID</param>
        public NetworkInterfaceInfo(string hostName, string interNetwork, NetworkInterfaceType interfaceType, string interfaceId)
        {
            HostName = hostName;
            InterNetwork = interNetwork;
            InterfaceType = interfaceType;
            InterfaceId = interfaceId;
            // Only this constructor subscribes to Wi-Fi notifications. The parameterless one
            // leaves WifiController null.
            InitWifiController();
        }

        /// <summary>
        /// 初始化Wifi控制器 ，添加事件
        /// </summary>
        private void InitWifiController()
        {
            // Non-wireless interfaces get no controller. Any exception is swallowed, so the object
            // is still created but may never raise OnWifiConnectedChanged.
            if (IsWifi)
            {
                try
                {
                    WifiController = WifiHelper.GetWifiController(InterfaceId);
                    WifiController.WlanConnectionNotification += WifiController_WlanConnectionNotification;
                }
                catch(Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// 网卡IP
        /// </summary>
        public string InterNetwork { get; set; }
        /// <summary>
        /// Port
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Wifi名称
        /// </summary>
        public string HostName { get; set; }
        /// <summary>
        /// 连接是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 网卡类型
        /// </summary>
        public NetworkInterfaceType InterfaceType { get; set; }
        /// <summary>
        /// 网卡ID
        /// </summary>
        public string InterfaceId { get; set; }
        /// <summary>
        /// 是否是WIFI
        /// </summary>
        public bool IsWifi => InterfaceType == NetworkInterfaceType.Wireless80211;
        /// <summary>
        /// Wifi控制器
        /// </summary>
        public WlanClient.WlanInterface WifiController { get; private set; }

        /// <summary>
        /// Wifi控制器有状态变化的时候
        /// </summary>
        /// <param name="notifyData"></param>
        /// <param name="connNotifyData"></param>
        private void WifiController_WlanConnectionNotification(Wlan.WlanNotificationData notifyData, Wlan.WlanConnectionNotificationData connNotifyData)
        {
            try
            {
                // The notification code is compared by its enum name as a string.
                if (notifyData.NotificationCode.ToString() == "ConnectionComplete" && OnWifiConnectedChanged != null)
                {
                    // HostName and InterNetwork are refreshed before the event fires, so handlers
                    // see the new profile and IP. If the lookup throws, the event is skipped.
                    HostName = WifiController.CurrentConnection.profileName;
                    this.InterNetwork = NetworkHelper.GetIPFromNetworkInterface(WifiController.NetworkInterface);
                    OnWifiConnectedChanged?.Invoke(this);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
