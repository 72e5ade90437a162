// Stand-in for the Managed Wifi API (namespace NativeWifi, not served): written from this project's
// callers only. Linux has no WLAN API: the client reports the wireless interfaces the kernel shows
// (/sys/class/net/<name>/wireless), the network an interface is joined to is read with `iw dev <name>
// link` where iw is installed, and a connection notification is raised when the interface's addresses
// change and it is joined to a network.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace NativeWifi
{
    public static class Wlan
    {
        public enum WlanNotificationCodeAcm
        {
            ConnectionComplete
        }

        public struct WlanNotificationData
        {
            public WlanNotificationCodeAcm NotificationCode { get; set; }
        }

        public struct WlanConnectionNotificationData
        {
        }

        public struct WlanConnectionAttributes
        {
            public string profileName;
        }
    }

    public class WlanClient
    {
        public WlanInterface[] Interfaces { get; } = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || Directory.Exists(Path.Combine("/sys/class/net", n.Name, "wireless")))
            .Select(n => new WlanInterface(n)).ToArray();

        public class WlanInterface
        {
            public delegate void WlanConnectionNotificationEventHandler(Wlan.WlanNotificationData notifyData, Wlan.WlanConnectionNotificationData connNotifyData);

            private WlanConnectionNotificationEventHandler connectionNotification;

            public WlanInterface(NetworkInterface networkInterface)
            {
                NetworkInterface = networkInterface;
            }

            public NetworkInterface NetworkInterface { get; }

            public Wlan.WlanConnectionAttributes CurrentConnection => new Wlan.WlanConnectionAttributes { profileName = ReadNetworkName() };

            public event WlanConnectionNotificationEventHandler WlanConnectionNotification
            {
                add
                {
                    if (connectionNotification == null)
                        NetworkChange.NetworkAddressChanged += OnAddressChanged;
                    connectionNotification += value;
                }
                remove
                {
                    connectionNotification -= value;
                    if (connectionNotification == null)
                        NetworkChange.NetworkAddressChanged -= OnAddressChanged;
                }
            }

            private void OnAddressChanged(object sender, EventArgs e)
            {
                var name = ReadNetworkName();
                if (!string.IsNullOrEmpty(name))
                    connectionNotification?.Invoke(new Wlan.WlanNotificationData { NotificationCode = Wlan.WlanNotificationCodeAcm.ConnectionComplete },
                        new Wlan.WlanConnectionNotificationData());
            }

            // The SSID the interface is joined to, or null when it is joined to none or iw is missing.
            private string ReadNetworkName()
            {
                try
                {
                    using (var iw = Process.Start(new ProcessStartInfo("iw", $"dev {NetworkInterface.Name} link")
                        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
                    {
                        var output = iw.StandardOutput.ReadToEnd();
                        iw.WaitForExit();
                        var ssid = Regex.Match(output, @"^\s*SSID:\s*(.*)$", RegexOptions.Multiline);
                        return ssid.Success ? ssid.Groups[1].Value.Trim() : null;
                    }
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    return null;
                }
            }
        }
    }
}
