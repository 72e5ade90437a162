using System;
using System.Collections.Generic;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using K12SmartLessonForPad.Forms.Manager;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 平台展示课堂直播
    /// </summary>
    public class ExhibitionLivingCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Command "52".
        /// </summary>
        public ExhibitionLivingCommandHandler()
            : base("52")
        {
        }


        public override void Handle(string json)
        {
            try
            {
                //接教师收到直播消息
                TransmitMessages(json);
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", e);
            }
        }

        private static readonly object _lock = new object();

        /// <summary>
        /// Cmd is cast to ExhibitionTypes, and values matching no case do nothing. The package is
        /// the received message rewrapped unchanged.
        /// </summary>
        private void TransmitMessages(string message)
        {
            ExhibitionLiveInfo requestInfo = JsonConvert.DeserializeObject<ExhibitionLiveInfo>(message);
            var package = PackageHelper.MessageToBytes(message, "52");

            List<string> successKids = new List<string>();
            var t = (ExhibitionTypes) requestInfo.Cmd;
            switch (t)
            {
                case ExhibitionTypes.Init:
                    successKids = K12SessionFactory.SendMessageAllClient(package);

                    // true marks the start of live showing; Destroy records the matching false.
                    var model = new HistoryControlPackageModel(this.Name, package, successKids, true);

                    EventBusManager.Instance.Publish(model);
                    // PlatformControl stays set until Destroy clears it.
                    CacheStatus.CurrentStatus = CacheStatus.CurrentStatus | CacheStatus.Status.PlatformControl;
                    return;
                case ExhibitionTypes.Student:
                    K12SessionFactory.SendMessageToTeacher(package);
                    return;
                case ExhibitionTypes.Show:
                    // The chosen kid is always told first, then shared state changes. Flag 2 stops
                    // showing that kid, and any other flag starts it.
                    K12SessionFactory.SendMessageByKid(requestInfo.Kid, package);

                    if (requestInfo.Flag == 2)
                    {
                        // "0" means no kid is being shown.
                        CacheStatus.CurrentExhibitionLivingKid = "0";
                        CacheStatus.CurrentStatus &= ~CacheStatus.Status.KidLivingControl;

                        // While platform control is still on, every screen is unlocked. Otherwise
                        // only the stopped kid is locked and the laser is switched off.
                        if ((CacheStatus.CurrentStatus & CacheStatus.Status.PlatformControl) ==
                            CacheStatus.Status.PlatformControl)
                        {
                            QuickSendHelper.SendUnlockScreen();
                        }
                        else
                        {
                            QuickSendHelper.SendLockScreen(requestInfo.Kid);
                            EventBusManager.Instance.Publish(new ExhibitionLiveInfo()
                            {
                                Cmd = (int) ExhibitionTypes.Laser,
                                Flag = 2
                            });
                        }
                    }
                    else
                    {
                        CacheStatus.CurrentExhibitionLivingKid = requestInfo.Kid;
                        CacheStatus.CurrentStatus |= CacheStatus.Status.KidLivingControl;
                        // Locks every screen except the kid being shown.
                        QuickSendHelper.SendLockScreenWithout(CacheStatus.CurrentExhibitionLivingKid);
                    }
                    return;
                case ExhibitionTypes.Laser:
                    EventBusManager.Instance.Publish(requestInfo);
                    return;
                case ExhibitionTypes.Destroy:

                    // Broadcast first so the kids that received it can be stored in history.
                    successKids = K12SessionFactory.SendMessageAllClient(package);
                    model = new HistoryControlPackageModel(this.Name, package, successKids, false);
                    EventBusManager.Instance.Publish(model);

                    EventBusManager.Instance.Publish(new LivingControlModel()
                    {
                        Start = false
                    });
                    QuickSendHelper.SendLockScreen();
                    //2017-09-14 修改预览和直播同时存在时的逻辑，关闭的时候一起关闭
                    CacheStatus.CurrentStatus &= ~CacheStatus.Status.KidLivingControl;
                    CacheStatus.CurrentStatus &= ~CacheStatus.Status.PlatformControl;
                    CacheStatus.CurrentStatus &= ~CacheStatus.Status.JointControlling;
                    EventBusManager.Instance.Publish(new ExhibitionLiveInfo()
                    {
                        Cmd = (int) ExhibitionTypes.Laser,
                        Flag = 2
                    });
                    return;
            }
        }
    }
}
