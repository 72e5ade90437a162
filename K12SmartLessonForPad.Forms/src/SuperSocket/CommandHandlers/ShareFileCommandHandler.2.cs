using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 文件分享
    /// </summary>
    public class ShareFileCommandHandler : BaseHistoryRecordCommandHandler<Newtonsoft.Json.Linq.JObject>
    {
        public ShareFileCommandHandler(K12SocketSession session, string name)
            : base(session, name)
        {

        }

        /// <summary>
        /// Only FileName is read; the URL is built locally from it, and the packet goes out under
        /// command "10", not this handler's name.
        /// </summary>
        public override byte[] HandleMessage(Newtonsoft.Json.Linq.JObject model)
        {
            var name = model["FileName"].ToString();
            var url = K12FilePathConstants.GetFileUrlAddress(name, FileNames.Document);

            var content = string.Format("{{\"FileName\":\"{0}\",\"Url\":\"{1}\"}}", name, url);
            //将数据包发送给所有的学生端
            var bytes = PackageHelper.MessageToBytes(content, "10");
            return bytes;
        }

        public override void PublishHistoryPackage(Newtonsoft.Json.Linq.JObject model, byte[] package, List<string> successKids)
        {
            // Recorded as a data history package together with the kids that received it.
            var info = new HistoryDataPackageModel(Name, package, successKids);
            EventBusManager.Instance.Publish(info);
        }
    }
}
