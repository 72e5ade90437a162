using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class SharedInfoCommandHandler : BaseHistoryRecordCommandHandler<JObject>
    {
        public SharedInfoCommandHandler() : base("46")
        {
        }

        public override byte[] HandleMessage(JObject model)
        {
            // flag "0" starts sharing and any other value stops it. The timestamp, status bit and
            // lock screen all follow this same test.
            var flag = model["flag"].ToString();
            if (flag == "0")
            {
                CacheDataFactory.BatchShareTimestamp = TimeUtils.ConvertDataTimeToLong(System.DateTime.Now);
            }
            else
            {
                CacheDataFactory.BatchShareTimestamp = 0;
            }
            // The incoming model is forwarded unchanged under this command name.
            var socketByte = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), Name);

            if (flag == "0")
            {
                CacheStatus.CurrentStatus |= CacheStatus.Status.StartShare;
                return socketByte;
            }

            // Clears only the StartShare bit and leaves other status flags as they are.
            CacheStatus.CurrentStatus &= ~CacheStatus.Status.StartShare;
            return socketByte;
        }

        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            // isActive is true only for flag "0", so a stop is recorded as inactive.
            var isActive = model["flag"].ToString() == "0";
            var historyPackage = new HistoryControlPackageModel(Name, package, successKids, isActive);
            EventBusManager.Instance.Publish(historyPackage);
        }

        public override void EndHandle(JObject requestInfo)
        {
            // A lock-screen command is sent only after a stop.
            if (requestInfo["flag"].ToString() != "0")
            {
                QuickSendHelper.SendLockScreen();
            }
        }
    }
}
