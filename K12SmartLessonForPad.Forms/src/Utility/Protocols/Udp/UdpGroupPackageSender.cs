using K12SmartLessonForPad.Data.Dto.DataCache;
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace K12SmartLessonForPad.Utility.Protocols.Udp
{
    /// <summary>
    /// 组播发送: sends a buffer (one compressed screen picture) to the multicast group of the
    /// multi-screen group PCs, UDP-Group-Address:UDP-Group-Port (default 232.255.42.42:8085), out
    /// of the picked interface (CacheSetupData.CurrentIp) only, with time-to-live 1. The buffer is
    /// cut into blocks of at most 60000 bytes; each datagram starts with three Int32 in machine byte
    /// order: the picture's number, the block count and the block number (from 1).
    /// </summary>
    public class UdpGroupPackageSender
    {
        private const int BlockSize = 60000;
        private readonly UdpClient _client;
        private readonly IPEndPoint _group;
        private int _number;

        public UdpGroupPackageSender()
        {
            _group = new IPEndPoint(IPAddress.Parse(ConfigurationManager.AppSettings["UDP-Group-Address"] ?? "232.255.42.42"),
                int.Parse(ConfigurationManager.AppSettings["UDP-Group-Port"] ?? "8085"));
            IPAddress local = IPAddress.Parse(CacheSetupData.CurrentIp);
            _client = new UdpClient(new IPEndPoint(local, 0));
            _client.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, local.GetAddressBytes());
            _client.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
        }

        /// <summary>
        /// Sends nothing for a null buffer (a capture that failed).
        /// </summary>
        public void Send(byte[] data)
        {
            if (data == null)
            {
                return;
            }
            int number = Interlocked.Increment(ref _number);
            int count = Math.Max(1, (data.Length + BlockSize - 1) / BlockSize);
            for (int i = 0; i < count; i++)
            {
                int length = Math.Min(BlockSize, data.Length - i * BlockSize);
                byte[] datagram = new byte[12 + length];
                Array.Copy(BitConverter.GetBytes(number), 0, datagram, 0, 4);
                Array.Copy(BitConverter.GetBytes(count), 0, datagram, 4, 4);
                Array.Copy(BitConverter.GetBytes(i + 1), 0, datagram, 8, 4);
                Array.Copy(data, i * BlockSize, datagram, 12, length);
                _client.Send(datagram, datagram.Length, _group);
            }
        }
    }
}
