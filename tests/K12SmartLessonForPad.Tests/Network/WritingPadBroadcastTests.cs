using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using K12SmartLessonForPad.Forms.Utility;
using Xunit;

namespace K12SmartLessonForPad.Tests.Network
{
    public class WritingPadBroadcastTests
    {
        /// <summary>
        /// MainForm's writing-pad broadcast (BroadcastSender, port 6666 there) for the interface
        /// picked, loopback: it reaches loopback's broadcast address and tells the pads the PC's
        /// address and the pad port 6000.
        /// </summary>
        [Fact]
        public void BroadcastOnLoopbackCarriesTheAddressAndThePadPort()
        {
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Parse("127.255.255.255"), 0)))
            {
                receiver.Client.ReceiveTimeout = 5000;
                var sender = new BroadcastSender(((IPEndPoint)receiver.Client.LocalEndPoint).Port);
                sender.Start("127.0.0.1", "6000");
                try
                {
                    IPEndPoint from = null;
                    var data = receiver.Receive(ref from);

                    Assert.Equal(new byte[] { 0xFF, 0x02, 0x01, 9, 4 }, data.Take(5));
                    Assert.Equal("127.0.0.1" + "6000", Encoding.ASCII.GetString(data, 5, data.Length - 5));
                    Assert.Equal(IPAddress.Loopback, from.Address);
                }
                finally
                {
                    sender.Stop();
                }
            }
        }
    }
}
