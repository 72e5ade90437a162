using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ShareFileCommandHandler: BaseHistoryRecordCommandHandler<JObject>
    {
        public ShareFileCommandHandler() : base("10")
        {
        }

        public override byte[] HandleMessage(JObject model)
        {
            // The request must carry FileName. The reply pairs it with a URL in the upload
            // location.
            var fileName = model["FileName"].ToString();

            string Url = K12FilePathConstants.GetFileUrlAddress(fileName, FileNames.UploadFile);

            // Built by hand under "10", so the name and URL are inserted as they are.
            var package = $"{{\"FileName\":\"{fileName}\",\"Url\":\"{Url}\"}}";
            return PackageHelper.MessageToBytes(package, "10");
        }

        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            // Recorded as a data package, along with the session ids that received it.
            var historyPackage = new HistoryDataPackageModel(Name, package, successKids);
            EventBusManager.Instance.Publish(historyPackage);
        }
    }
}
