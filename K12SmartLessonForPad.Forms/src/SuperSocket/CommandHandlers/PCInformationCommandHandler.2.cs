using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class PCInformationCommandHandler : BaseCommandHandler
    {
        K12SocketSession session;

        public PCInformationCommandHandler(K12SocketSession session, string name) : base(name)
        {
            this.session = session;
        }

        protected override void Handle(string json)
        {
            // The reply (code 07) reports this PC's IP, fixed ports 8899, 8081 and 8083, the
            // client versions, and the primary screen's height and width. Only the requesting
            // session receives it.
            var datastring = string.Format("{{\"Ip\":\"{0}\",\"Prot\":8899,\"HttpPort\":8081,\"UDPPort\":8083,\"ATV\":\"1\",\"ASV\":\"{1}\",\"ITV\":\"1\",\"ISV\":\"{2}\",\"PV\":\"{3}\",\"SH\":\"{4}\",\"SW\":\"{5}\"}}",
                CacheSetupData.CurrentIp, CacheSetupData.AndroidSVer, CacheSetupData.IosSVer, CacheSetupData.PCVer,
                Screen.PrimaryScreen.Bounds.Height, Screen.PrimaryScreen.Bounds.Width);

            var data1 = PackageHelper.MessageToBytes(datastring, "07");
            session.Send(data1, 0, data1.Length);
        }
    }
}
