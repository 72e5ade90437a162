using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using Newtonsoft.Json;
using K12SmartLesson.Common.Helpers;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class SharedInfoCommandHandler : BaseHistoryRecordCommandHandler<Newtonsoft.Json.Linq.JObject>
    {
        public SharedInfoCommandHandler(K12SocketSession session, string name)
            : base(session, name)
        {
        }

        /// <summary>
        /// flag "0" starts batch sharing and any other value stops it; a missing flag throws at
        /// ToString.
        /// </summary>
        public override byte[] HandleMessage(Newtonsoft.Json.Linq.JObject model)
        {
            var flag = model["flag"].ToString();

            if (flag == "0")//开始分享
            {
                // StudentSharedCommandHandler drops student shares while this start time is 0 or
                // less.
                CacheDataFactory.BatchShareTimestamp = Utility.TimeUtils.ConvertDataTimeToLong(System.DateTime.Now);
            }
            else//取消分享
            {
                CacheDataFactory.BatchShareTimestamp = 0;
            }

            // The incoming model is forwarded unchanged under this handler's command name.
            var bytes = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), Name);
            if (flag == "0")//开始批量分享
            {
                // Only the BatchShare bit is switched; other status bits keep their values.
                CacheStatus.CurrentStatus |= CacheStatus.Status.BatchShare;
                return bytes;
            }
            else//停止批量分享
            {
                CacheStatus.CurrentStatus &= ~CacheStatus.Status.BatchShare;
                return bytes;
            }
        }

        public override void PublishHistoryPackage(Newtonsoft.Json.Linq.JObject model, byte[] package, List<string> successKids)
        {
            // The history record is marked as a start or a stop from the same flag.
            var isBeginShare = model["flag"].ToString() == "0";
            var info = new HistoryControlPackageModel(Name, package, successKids, isBeginShare);
            EventBusManager.Instance.Publish(info);
        }

        public override void EndHandle(K12SocketSession session, Newtonsoft.Json.Linq.JObject requestInfo)
        {
            // Stopping a share sends a lock-screen command; starting sends nothing here.
            if (requestInfo["flag"].ToString() != "0")//取消分享，则需要状态锁屏
            {
                Utility.QuickSendHelper.SendLockScreen();
            }
        }

    }
}
