using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using System.Collections.Generic;
using K12SmartLesson.Common.Helpers;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ExhibitionLivingWatchCommandHandler : BaseHistoryRecordCommandHandler<JObject>
    {
        #region constructor method
        public ExhibitionLivingWatchCommandHandler()
            : base(MsgTypes.ExhibntionLivingWatchMessage)
        {
        }
        #endregion

        public override byte[] HandleMessage(JObject jo)
        {
            var Flag = jo["Flag"].ToString();
            var sendPackage = PackageHelper.MessageToBytes(string.Format(K12ResponseModel.ExhibitionLivingWatch, Flag), MsgTypes.ExhibntionLivingWatchMessage);
            if (Flag == "1" && !BoradCastHelper.CheckIntelMediaSDK())
            {
                EventBusManager.Instance.Publish(new LivingControlInstallWarnModel());
                return null;
            }
            if (Flag == "1")
                DataCache.CacheStatus.CurrentStatus = DataCache.CacheStatus.CurrentStatus | DataCache.CacheStatus.Status.KidLivingStart;
            else
                DataCache.CacheStatus.CurrentStatus = DataCache.CacheStatus.CurrentStatus & ~DataCache.CacheStatus.Status.KidLivingStart;
            EventBusManager.Instance.Publish(new LivingControlModel() { Start = Flag == "1" });
            if (Flag == "2")
            {
                if ((DataCache.CacheStatus.CurrentStatus & DataCache.CacheStatus.Status.ExhibitionLivingStart) == DataCache.CacheStatus.Status.ExhibitionLivingStart ||
                (DataCache.CacheStatus.CurrentStatus & DataCache.CacheStatus.Status.CloudLivingStart) == DataCache.CacheStatus.Status.CloudLivingStart)
                    QuickSendHelper.SendLockScreenWithout(DataCache.CacheStatus.CurrentExhibitionLivingKid);
                else
                    QuickSendHelper.SendLockScreen();
            }

            return sendPackage;
        }

        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            bool isStart = model["Flag"].ToString() == "1";
            var publishModel = new HistoryControlPackageModel(Name, package, successKids, isStart);
            EventBusManager.Instance.Publish(publishModel);
        }
    }
}
