using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
   /// <summary>
   /// 学生文件分享
   /// </summary>
    public class StudentSharedCommandHandler:BaseCommandHandler
    {
        private K12SocketSession session;
        /// <summary>
        /// The queue name is the same as the command name.
        /// </summary>
        MessageQueueManager<JObject> manager = new MessageQueueManager<JObject>("44");
        public StudentSharedCommandHandler(K12SocketSession session) : base("44")
        {
            this.session = session;
            manager.onMessageSend += Manager_onMessageSend;
        }

        public override void Handle(string json)
        {
            // Sharing is open only while BatchShareTimestamp is above zero. Otherwise the share is
            // logged and dropped, and no lock screen is sent.
            if (CacheDataFactory.BatchShareTimestamp <= 0)
            {
                LoggerManager.LogInstance.InfoFormat("教师没有开启学生分享,学生Id:{0}", session.Kid);
                return;
            }
            JObject jo = JsonConvert.DeserializeObject(json) as JObject;
            // fName and kid must both be present, or this throws. The trailing whitespace is
            // trimmed so it does not end up in the url.
            string fileName = jo["fName"].ToString().TrimEnd();
            string fileKid = jo["kid"].ToString();
            string url = K12FilePathConstants.GetFileUrlAddress(fileName, FileNames.STUSHARESFLIES);
            // Any url sent by the pad is replaced with the one built here.
            if (!jo.ContainsKey("url"))
            {
                jo.Add("url", url);
            }
            else
            {
                jo["url"] = url;
            }
            manager.AddItem(jo);

            // The lock screen is sent as soon as the share is queued.
            K12SmartLessonForPad.Forms.Utility.QuickSendHelper.SendLockScreen(session);
        }

        private void Manager_onMessageSend(JObject jo)
        {
            // This reads the url added in Handle, so queued items must come through Handle.
            var fullName = jo["url"].ToString();
            var kid = jo["kid"].ToString();
            EventBusManager.Instance.Publish(new StudentShareRecordInfo()
            {
                FullName = fullName,
                Kid = kid
            });                         
        }
    }
}
