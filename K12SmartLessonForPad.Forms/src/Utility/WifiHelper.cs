/*
 * Looks up a wireless adapter through a new WlanClient on each call, matching by network interface
 * id. It returns either the profile name of the adapter's current connection or the interface
 * object itself.
 */
using System.Linq;
using NativeWifi;

namespace K12SmartLessonForPad.Forms.Utility
{
    public static class WifiHelper
    {
        public static string GetWifiSSID(string networkInterfaceId)
        {
            var client = new WlanClient();

            var wifiCardInfo = client.Interfaces.FirstOrDefault(p => p.NetworkInterface.Id == networkInterfaceId);
            if (wifiCardInfo != null)
            {
                return wifiCardInfo.CurrentConnection.profileName;
            }

            // This fixed text is returned when no wireless interface has the given id.
            return "无线";
        }

        public static WlanClient.WlanInterface GetWifiController(string networkInterfaceId)
        {
            var client = new WlanClient();

            // Returns null when no interface matches.
            return client.Interfaces.FirstOrDefault(p => p.NetworkInterface.Id == networkInterfaceId);
        }
    }
}
