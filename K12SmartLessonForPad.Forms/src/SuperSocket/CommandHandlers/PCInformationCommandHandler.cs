using System.Windows.Forms;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class PCInformationCommandHandler : BaseCommandHandler
    {
        private K12SocketSession session=null;

        /// <summary>
        /// Replies go only to this session, not through the shared session factory.
        /// </summary>
        public PCInformationCommandHandler(K12SocketSession session) : base("07")
        {
            this.session = session;
        }

        public override void Handle(string json)
        {
            // The reply is built by hand. The three ports are fixed, and the screen size is the
            // primary screen's pixel bounds, sent as strings.
            var socketByte = PackageHelper.MessageToBytes(
                                                          $"{{\"Ip\":\"{CacheSetupData.CurrentIp}\",\"Prot\":8899,\"HttpPort\":8081,\"UDPPort\":8083,\"ATV\":\"1\",\"ASV\":\"{CacheSetupData.AndroidSVer}\",\"ITV\":\"1\",\"ISV\":\"{CacheSetupData.IosSVer}\",\"PV\":\"{CacheSetupData.PCVer}\",\"SH\":\"{Screen.PrimaryScreen.Bounds.Height}\",\"SW\":\"{Screen.PrimaryScreen.Bounds.Width}\"}}"
                                                          , "07");
            session.Send(socketByte,0,socketByte.Length);
        }
    }
}
