using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class BroadcastSender : IDisposable
    {
        bool _isStart = false;
        byte[] _data;
        UdpClient _udpClient;
        IPEndPoint _broadcastEndpoint;

        public BroadcastSender(int port)
        {
            _broadcastEndpoint = new IPEndPoint(IPAddress.Broadcast, port);
            // Port 0 lets the OS pick the local sending port.
            _udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            _udpClient.EnableBroadcast = true;
        }

        /// <summary>
        /// The broadcast address of the interface holding the address localIp (192.168.1.255 for
        /// 192.168.1.20/24, 127.255.255.255 for loopback), so a broadcast leaves by that interface
        /// only; the limited broadcast 255.255.255.255 when no interface holds it.
        /// </summary>
        public static IPAddress GetBroadcastAddress(string localIp)
        {
            var unicast = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .FirstOrDefault(u => u.Address.ToString() == localIp && u.IPv4Mask != null);
            if (unicast == null)
            {
                return IPAddress.Broadcast;
            }
            byte[] address = unicast.Address.GetAddressBytes();
            byte[] mask = unicast.IPv4Mask.GetAddressBytes();
            for (int i = 0; i < address.Length; i++)
            {
                address[i] |= (byte)~mask[i];
            }
            return new IPAddress(address);
        }

        public void Start(string localip, string port)
        {
            byte[] ip = Encoding.ASCII.GetBytes(localip);
            byte[] p2p_port = Encoding.ASCII.GetBytes(port);

            byte[] requestBuffer = new byte[5 + ip.Length + p2p_port.Length];
            requestBuffer[0] = 0xFF;
            requestBuffer[1] = 0x02;  // 封装类型
            requestBuffer[2] = 0x01;  // 消息类型

            requestBuffer[3] = (byte)ip.Length;
            requestBuffer[4] = (byte)p2p_port.Length;

            ip.CopyTo(requestBuffer, 5);
            p2p_port.CopyTo(requestBuffer, 5 + ip.Length);

            // The payload and the interface are swapped before the running check, so calling Start
            // again changes what the existing loop sends and where without starting a second loop.
            _data = requestBuffer;
            _broadcastEndpoint = new IPEndPoint(GetBroadcastAddress(localip), _broadcastEndpoint.Port);

            if (_isStart) { return; }
            _isStart = true;
            Task.Run(async () =>
            {
                // Stop only clears the flag, so the loop can send once more and ends within about
                // 1.5 s.
                while (_isStart)
                {
                    try
                    {
                        _udpClient.Send(_data, _data.Length, _broadcastEndpoint);
                    }
                    catch (SocketException)
                    {
                        // Keep broadcasting; the next send may succeed once the network is back.
                    }

                    await Task.Delay(1500);
                }
            });
        }

        public void Stop()
        {
            _isStart = false;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
