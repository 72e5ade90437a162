using System.Collections.Generic;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Forms.Models;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Handles the live-watch toggle. It sends back a package with command code 54 that carries
    /// only the Flag, and it records history through the base class.
    /// </summary>
    public class ExhibitionLivingWatchCommandHandler : BaseHistoryRecordCommandHandler<JObject>
    {
        public ExhibitionLivingWatchCommandHandler(K12SocketSession session, string name) : base(session, name)
        {
        }

        public override byte[] HandleMessage(JObject model)
        {
            // Flag "1" starts watching and "2" stops it. Any other value also clears the watch
            // flag and publishes Start = false, but it causes no lock change.
            var result = model["Flag"].ToString();
            // Only the Flag is forwarded, not the rest of the incoming object.
            var msgStr = string.Format("{{\"Flag\":\"{0}\"}}", result);
            var data = PackageHelper.MessageToBytes(msgStr, "54");

            if (result == "1")
            {
                CacheStatus.CurrentStatus = CacheStatus.CurrentStatus | CacheStatus.Status.ExhibitionLivingWatch;
            }
            else
            {
                CacheStatus.CurrentStatus = CacheStatus.CurrentStatus & ~CacheStatus.Status.ExhibitionLivingWatch;
            }

            EventBusManager.Instance.Publish<LivingControlModel>(new LivingControlModel { Start = result == "1" });
            // When watching stops while a showcase or live showcase is still active, all screens
            // except the live kid's are locked, and the full lock below is skipped.
            if (result == "2")
            {
                if ((CacheStatus.CurrentStatus & CacheStatus.Status.ExhibitionLivingStart) == CacheStatus.Status.ExhibitionLivingStart ||
                    (CacheStatus.CurrentStatus & CacheStatus.Status.ExhibitionStart) == CacheStatus.Status.ExhibitionStart)
                {
                    QuickSendHelper.SendLockScreenWithout(CacheStatus.CurrentExhibitionLivingKid);
                    return data;
                }
            }

            if (result == "2")
            {
                QuickSendHelper.SendLockScreen();
            }

            return data;
        }

        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            // The history entry is marked as a start only for Flag "1", matching the watch flag
            // set above.
            var isStart = model["Flag"].ToString() == "1";
            HistoryControlPackageModel historyControlPackageModel = new HistoryControlPackageModel(this.Name, package, successKids, isStart);
            EventBusManager.Instance.Publish(historyControlPackageModel);
        }
    }

}
