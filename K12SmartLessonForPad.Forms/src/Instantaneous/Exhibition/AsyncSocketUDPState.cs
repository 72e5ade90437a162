/*
 * Per-receive state for a UDP socket: the socket, a buffer sized for the largest IPv4 UDP payload
 * (65535 minus 20 IP and 8 UDP header bytes is 65507), and the sender's endpoint.
 */
using System.Net;
using System.Net.Sockets;

namespace K12SmartLessonForPad.Forms.Instantaneous.Exhibition
{
    public class AsyncSocketUDPState
    {
        private const int ReceiveBufferLength = 65507;

        private byte[] receiveBuffer = new byte[65507];

        public EndPoint RemoteEndPoint = new IPEndPoint(IPAddress.Any, 0);

        public Socket CurrentSocket { get; set; }

        public byte[] ReceiveBuffer
        {
            get
            {
                return receiveBuffer;
            }
            set
            {
                receiveBuffer = value;
            }
        }
    }
}
