/*
 * Lists the host's usable network adapters, each with one IP string and a display label.
 * GetAllNetWorkInterfaces filters the adapters, and GetAllIpAddresses turns each remaining one
 * into a NetworkInterfaceInfo. GetHostName supplies the label: the Wi-Fi SSID for wireless
 * adapters, the adapter name otherwise. GetIPFromNetworkInterface applies the same address choice
 * (IPv4 first, then IPv6 through MapToIPv4) to a single adapter.
 */
using K12SmartLessonForPad.Forms.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 网络工具类
    /// </summary>
    public static class NetworkHelper
    {
        /// <summary>
        /// 获取所有网络信息
        /// </summary>
        /// <returns></returns>
        public static List<NetworkInterfaceInfo> GetAllIpAddresses()
        {
            // Keeps only interfaces that are up, are Ethernet, Wi-Fi or loopback, and are not VMware or
            // Bluetooth adapters.
            IEnumerable<NetworkInterface> network = GetAllNetWorkInterfaces();

            List<NetworkInterfaceInfo> list = new List<NetworkInterfaceInfo>();
            foreach (NetworkInterface info in network)
            {
                // Only the first IPv4 unicast address counts; any further addresses on the same
                // adapter are ignored.
                UnicastIPAddressInformationCollection collection = info.GetIPProperties().UnicastAddresses;
                UnicastIPAddressInformation ipv4 = collection.FirstOrDefault(w => w.Address.AddressFamily == AddressFamily.InterNetwork);
                // An adapter with neither an IPv4 nor an IPv6 address adds no entry, so the list
                // can be shorter than the filtered adapter set.
                if (ipv4 == null)
                {
                    UnicastIPAddressInformation ipv6 = collection.FirstOrDefault(w => w.Address.AddressFamily == AddressFamily.InterNetworkV6);
                    if (ipv6 != null)
                    {
                        string ip = ipv6.Address.MapToIPv4().ToString();
                        // Each entry records the label, the chosen IP, the adapter type and the
                        // adapter Id, so callers can find the adapter again by Id.
                        list.Add(new NetworkInterfaceInfo(GetHostName(info), ip, info.NetworkInterfaceType,info.Id));
                    }
                }
                else
                {
                    string ip = ipv4.Address.ToString();
                    list.Add(new NetworkInterfaceInfo(GetHostName(info), ip, info.NetworkInterfaceType, info.Id));
                }
            }

            return list;
        }


        /// <summary>
        /// 获取IP
        /// </summary>
        /// <param name="network"></param>
        /// <returns></returns>
        public static string GetIPFromNetworkInterface(NetworkInterface network)
        {
            UnicastIPAddressInformationCollection collection = network.GetIPProperties().UnicastAddresses;
            UnicastIPAddressInformation ipv4 = collection.FirstOrDefault(w => w.Address.AddressFamily == AddressFamily.InterNetwork);
            // Starting from string.Empty means an adapter without addresses yields "" rather than
            // null, so callers should test for empty.
            string ip = string.Empty;
            if (ipv4 == null)
            {
                UnicastIPAddressInformation ipv6 = collection.FirstOrDefault(w => w.Address.AddressFamily == AddressFamily.InterNetworkV6);
                if (ipv6 != null)
                {
                    ip = ipv6.Address.MapToIPv4().ToString();
                }
            }
            else
            {
                ip = ipv4.Address.ToString();
            }

            return ip;
        }

        /// <summary>
        /// 排除虚拟的网络信息
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<NetworkInterface> GetAllNetWorkInterfaces()
        {
            // Description.Contains is an ordinal, case-sensitive match, so only descriptions
            // containing exactly "VMware" or "Bluetooth" are dropped.
            return NetworkInterface.GetAllNetworkInterfaces().Where(w =>
            {
                 // Loopback is listed too (Mono reports its status as Unknown), so a run can keep its broadcasts on this machine.
                 bool isOpreation = w.OperationalStatus == OperationalStatus.Up || w.NetworkInterfaceType == NetworkInterfaceType.Loopback;
                 return isOpreation && (w.NetworkInterfaceType == NetworkInterfaceType.Ethernet || w.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || w.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                 && !w.Description.Contains("VMware") && !w.Description.Contains("Bluetooth");
             });
        }

        /// <summary>
        /// 获取热点名
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private static string GetHostName(NetworkInterface info)
        {
            // For wireless adapters the label comes from WifiHelper.GetWifiSSID, looked up by the
            // adapter Id rather than the adapter name.
            if (info.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
            {
                return WifiHelper.GetWifiSSID(info.Id);
            }
            else
            {
                return info.Name;
            }
        }
    }
}
