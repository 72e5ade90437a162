using System;
using System.Collections.Generic;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.DataCache;
using Newtonsoft.Json;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Handles exhibition (showcase) commands and forwards each one as a package with command code
    /// 52, updating the shared CacheStatus flags so later lock and unlock decisions see the current
    /// showcase state.
    /// </summary>
    public class ExhibitionLivingCommandHandler : BaseCommandHandler
    {
        private static readonly object _lock = new object();

        public ExhibitionLivingCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            try
            {
                // Any failure while parsing or forwarding is logged under this command's name and
                // not rethrown, so one bad message does not end the session.
                TransmitMessages(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }

        void TransmitMessages(string message)
        {
            ExhibitionLiveInfo ele = JsonConvert.DeserializeObject<ExhibitionLiveInfo>(message);
            var data = PackageHelper.MessageToBytes(message, "52");
            List<string> successKids = new List<string>();
            // An unknown Cmd value matches no case, so nothing is sent and no status changes.
            switch ((ExhibitionTypes)ele.Cmd)
            {
                case ExhibitionTypes.Start:
                    {
                        // The list of kids that received the start package goes into the history
                        // record, so students who did not receive it can be sent it later when
                        // they log in.
                        successKids = K12SessionFactory.SendMessageAllClient(data);
                        HistoryControlPackageModel historyControlPackageModel = new HistoryControlPackageModel(this.Name, data, successKids, true);
                        EventBusManager.Instance.Publish(historyControlPackageModel);
                        // ExhibitionStart stays set until Stop clears it. ToExhibition with Flag 2
                        // reads it to decide between unlocking everyone and re-locking one
                        // student.
                        CacheStatus.CurrentStatus = CacheStatus.CurrentStatus | CacheStatus.Status.ExhibitionStart;
                    }
                    break;
                case ExhibitionTypes.JoinAMessage:
                    {
                        K12SessionFactory.SendMessageToTeacher(data);
                    }
                    break;
                case ExhibitionTypes.ToExhibition:
                    {
                        K12SessionFactory.SendMessageByKid(ele.Kid, data);
                        // Flag 2 ends this student's live showcase. Any other value makes the
                        // given kid the one being shown live.
                        if (ele.Flag == 2)
                        {
                            // "0" is written here as the value for no student being shown live.
                            CacheStatus.CurrentExhibitionLivingKid = "0";
                            CacheStatus.CurrentStatus = CacheStatus.CurrentStatus & ~CacheStatus.Status.ExhibitionLivingStart;
                            // If the overall showcase is still running, every screen is unlocked
                            // again. Otherwise only the student who was being shown is locked.
                            if ((CacheStatus.CurrentStatus & CacheStatus.Status.ExhibitionStart) == CacheStatus.Status.ExhibitionStart)
                                QuickSendHelper.SendUnlockScreen();
                            else
                                QuickSendHelper.SendLockScreen(ele.Kid);
                        }
                        else
                        {
                            CacheStatus.CurrentExhibitionLivingKid = ele.Kid;
                            CacheStatus.CurrentStatus = CacheStatus.CurrentStatus | CacheStatus.Status.ExhibitionLivingStart;
                            // Every screen except the showcased student's is locked, so the kid
                            // must be stored before this call.
                            QuickSendHelper.SendLockScreenWithout(CacheStatus.CurrentExhibitionLivingKid);
                        }
                    }
                    break;
                case ExhibitionTypes.ControlMouseMove:
                    {
                        EventBusManager.Instance.Publish(ele);
                    }
                    break;
                case ExhibitionTypes.Stop:
                    {
                        successKids = K12SessionFactory.SendMessageAllClient(data);
                        HistoryControlPackageModel historyControlPackageModel = new HistoryControlPackageModel(this.Name, data, successKids, false);
                        EventBusManager.Instance.Publish(historyControlPackageModel);

                        // The living view is told to stop before the flags are cleared.
                        EventBusManager.Instance.Publish(new LivingControlModel { Start = false });
                        QuickSendHelper.SendLockScreen();
                        // All three showcase flags are cleared, so any live watch started through
                        // the watch handler also ends with Stop.
                        CacheStatus.CurrentStatus = CacheStatus.CurrentStatus & ~CacheStatus.Status.ExhibitionLivingStart;
                        CacheStatus.CurrentStatus = CacheStatus.CurrentStatus & ~CacheStatus.Status.ExhibitionStart;
                        CacheStatus.CurrentStatus = CacheStatus.CurrentStatus & ~CacheStatus.Status.ExhibitionLivingWatch;
                    }
                    break;
            }
        }
    }
}
