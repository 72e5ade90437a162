/*
 * Describes one network adapter and, for wireless adapters, watches for connection changes. The
 * four-argument constructor sets host name, address, type and id, then tries to get a WLAN
 * interface from WifiHelper and subscribe to its connection notifications. When a connection
 * completes and OnWifiConnectedChanged has a subscriber, the handler refreshes HostName from the
 * profile name and InterNetwork from the adapter. It then raises the event with this object.
 */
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
        /// 主机名称
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// 网卡地址
        /// </summary>
        public string InterNetwork { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 是否已经下载完成
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 网络类型
        /// </summary>
        public NetworkInterfaceType InterfaceType { get; set; }

        /// <summary>
        /// 网卡Id
        /// </summary>
        public string InterfaceId { get; set; }

        /// <summary>
        /// 是否为wifi
        /// </summary>
        public bool IsWifi
        {
            // True only for Wireless80211; any other interface type never gets a WLAN controller.
            get
            {
                return InterfaceType == NetworkInterfaceType.Wireless80211;
            }
        }

        /// <summary>
        /// wifi切换事件
        /// </summary>
        public event Action<NetworkInterfaceInfo> OnWifiConnectedChanged;

        /// <summary>
        /// 要是wifi那么就成为
        /// </summary>
        public WlanClient.WlanInterface WifiController { get; private set; }

        /// <summary>
        /// This constructor skips InitWifiController, so WifiController stays null and no
        /// notification is hooked.
        /// </summary>
        public NetworkInterfaceInfo() { }

        /// <summary>
        /// 网卡信息
        /// </summary>
        public NetworkInterfaceInfo(string hostName, string interNetwork, NetworkInterfaceType interfaceType, string interfaceId)
        {
            HostName = hostName;
            InterNetwork = interNetwork;
            InterfaceType = interfaceType;
            InterfaceId = interfaceId;
            InitWifiController();
        }

        private void InitWifiController()
        {
            if (IsWifi)
            {
                // Exceptions from the lookup or the subscription are swallowed. If the lookup
                // throws, WifiController stays null and the object works as a plain record.
                try
                {
                    WifiController = WifiHelper.GetWifiController(InterfaceId);
                    WifiController.WlanConnectionNotification += WifiController_WlanConnectionNotification;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// wifi切换成功
        /// </summary>
        void WifiController_WlanConnectionNotification(Wlan.WlanNotificationData notifyData, Wlan.WlanConnectionNotificationData connNotifyData)
        {
            try
            {
                // Matches the notification code by its text; every other code is ignored.
                if (notifyData.NotificationCode.ToString() == "ConnectionComplete")
                {
                    // HostName and InterNetwork are refreshed only when a handler is attached.
                    // With no handler they keep their earlier values.
                    if (OnWifiConnectedChanged != null)
                    {
                        this.HostName = this.WifiController.CurrentConnection.profileName;
                        this.InterNetwork = NetworkHelper.GetIPFromNetworkInterface(this.WifiController.NetworkInterface);
                        OnWifiConnectedChanged(this);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
