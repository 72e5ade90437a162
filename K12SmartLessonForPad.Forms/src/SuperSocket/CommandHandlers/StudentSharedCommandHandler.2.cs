using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class StudentSharedCommandHandler : BaseCommandHandler
    {
        K12SocketSession session;

        /// <summary>
        /// Student shares are handed to this queue manager; its onMessageSend event publishes each
        /// share record.
        /// </summary>
        private MessageQueueManager<JObject> manager = new MessageQueueManager<JObject>("44");

        public StudentSharedCommandHandler(K12SocketSession session, string name)
            : base(name)
        {
            this.session = session;
            manager.onMessageSend += Manager_onMessageSend;
        }

        protected override void Handle(string json)
        {

            // Shares are accepted only while SharedInfoCommandHandler has set a positive
            // batch-share start time.
            if (CacheDataFactory.BatchShareTimestamp <= 0)
            {
                LoggerManager.LogInstance.InfoFormat("教师没有开启学生分享,学生Id:{0}", session.Kid);
                return;
            }

            JObject obj = (JObject)JsonConvert.DeserializeObject(json);
            // Trailing whitespace is trimmed from the file name before the URL is built from it.
            string fullName = obj["fName"].ToString().TrimEnd();
            var kid = obj["kid"].ToString();

            var url = K12FilePathConstants.GetFileUrlAddress(fullName, FileNames.BatchPicture);
            // Any url sent by the student is replaced with the one built here.
            if (!obj.ContainsKey("url"))
            {
                obj.Add("url", url);
            }
            else
            {
                obj["url"] = url;
            }
            manager.AddItem(obj);
            // After queuing, a lock-screen command goes back to the sending session.
            Utility.QuickSendHelper.SendLockScreen(session);
        }

        private void Manager_onMessageSend(JObject jo)
        {
            var url = jo["url"].ToString();
            var kid = jo["kid"].ToString();
            // FullName holds the built URL, not the file name.
            var info = new StudentShareRecordInfo() { FullName = url, Kid = kid };
            EventBusManager.Instance.Publish(info);
        }
    }
}
