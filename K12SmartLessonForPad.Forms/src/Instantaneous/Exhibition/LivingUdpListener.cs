/*
 * Listens for UDP datagrams on the machine's cached IP address and the exhibition port. Each
 * received datagram becomes a PushLiveImageFrame event stamped with the local receive time.
 * Receiving is left to the base server; this class only supplies the endpoint and overrides
 * OnRaiseDataReceived.
 */
using System;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using System.Net;

namespace K12SmartLessonForPad.Forms.Instantaneous.Exhibition
{
    /// <summary>
    /// 接收直播图像的UDP监听.
    /// </summary>
    internal class LivingUdpListener : AsyncSocketUDPServer
    {
        public event EventHandler<LiveEventArgs> PushLiveImageFrame;

        /// <summary>
        /// IPAddress.Parse throws FormatException if CurrentIp is not a valid address string, so
        /// construction fails.
        /// </summary>
        public LivingUdpListener()
            : base(new IPEndPoint(IPAddress.Parse(CacheSetupData.CurrentIp), GlobalConfigConstant.UDPExhibitionPort))
        {
        }

        protected override void OnRaiseDataReceived(AsyncSocketUDPState state)
        {
            if (PushLiveImageFrame != null)
            {
                // The event carries the state's buffer array itself, with no byte count for this
                // datagram.
                LiveEventArgs e = new LiveEventArgs(state.ReceiveBuffer, DateTime.Now);
                this.PushLiveImageFrame(this, e);
            }
        }
    }

    public class LiveEventArgs : EventArgs
    {
        public LiveEventArgs(byte[] receivedImageFrameData, DateTime receivedImageFrameTime)
        {
            this.ReceivedImageFrameData = receivedImageFrameData;
            this.ReceivedImageFrameTime = receivedImageFrameTime;
        }

        public byte[] ReceivedImageFrameData { get; private set; }

        public DateTime ReceivedImageFrameTime { get; private set; }
    }
}
