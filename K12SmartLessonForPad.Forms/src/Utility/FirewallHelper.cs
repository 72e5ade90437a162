/*
 * Opens the Windows Firewall to this executable and to several TCP ports, using the HNetCfg COM
 * objects on the current profile. SetConfig combines the results of five registration calls, and
 * each of those logs its exceptions and returns false rather than throwing.
 */
using System;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class FirewallHelper
    {
        /// <summary>
        /// 设置防火墙
        /// </summary>
        /// <returns></returns>
        public static bool SetConfig()
        {
            // The non-short-circuit & runs all five registrations even after one fails, and the
            // result is true only when every one succeeded.
            return NetFwAddApps("智慧课堂", System.Windows.Forms.Application.ExecutablePath) &
                NetFwAddPorts("智慧课堂8081", 8081, "TCP") &
                NetFwAddPorts("智慧课堂8082", 8082, "TCP") &
                NetFwAddPorts("智慧课堂8083", 8083, "TCP") &
                NetFwAddPorts("智慧课堂8088", 8088, "TCP");
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="name"></param>
        /// <param name="executablePath"></param>
        /// <returns></returns>
        public static bool NetFwAddApps(string name, string executablePath)
        {
            try
            {
                // The firewall manager and the application entry are created by ProgID through
                // COM.
                NetFwTypeLib.INetFwMgr fwMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                NetFwTypeLib.INetFwAuthorizedApplication app = (NetFwTypeLib.INetFwAuthorizedApplication)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
                app.Name = name;
                app.ProcessImageFileName = executablePath;
                app.Enabled = true;
                // Lists the executable as an authorized application in the current profile only.
                fwMgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(app);
                return true;
            }
            catch (Exception ex)
            {
                // The error goes to the console as well as the log.
                Console.WriteLine(ex);
                Manager.LoggerManager.LogInstance.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="name"></param>
        /// <param name="port"></param>
        /// <param name="protocol"></param>
        /// <returns></returns>
        public static bool NetFwAddPorts(string name, int port, string protocol)
        {
            try
            {
                NetFwTypeLib.INetFwMgr fwMgr = (NetFwTypeLib.INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                NetFwTypeLib.INetFwOpenPort openPort = (NetFwTypeLib.INetFwOpenPort)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwOpenPort"));
                openPort.Name = name;
                openPort.Port = port;
                // Any protocol other than "TCP", compared without regard to case, registers the
                // port as UDP.
                if (protocol.ToUpper() == "TCP")
                {
                    openPort.Protocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                }
                else
                {
                    openPort.Protocol = NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP;
                }
                // NET_FW_SCOPE_ALL opens the port to any remote address, not only the local
                // subnet.
                openPort.Scope = NetFwTypeLib.NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                openPort.Enabled = true;
                bool isFind = false;
                foreach (NetFwTypeLib.INetFwOpenPort everyPort in fwMgr.LocalPolicy.CurrentProfile.GloballyOpenPorts)
                {
                    if (openPort == everyPort)
                    {
                        isFind = true;
                        break;

                    }
                }
                if (!isFind)
                {
                    fwMgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(openPort);
                }
                // True means the port was found or added without an exception.
                return true;
            }
            catch (Exception ex)
            {
                Manager.LoggerManager.LogInstance.Error(ex);
            }

            return false;
        }
    }
}
