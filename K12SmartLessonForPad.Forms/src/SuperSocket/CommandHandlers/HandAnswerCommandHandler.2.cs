using System;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Forms.Manager;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 举手信息
    /// </summary>
    class HandAnswerCommandHandler : BaseCommandHandler
    {
        MessageQueueManager<StudentHandJsonInfo> manager;
        K12SocketSession session;

        /// <summary>
        /// Each handler owns its own queue, and queued items are published only when the queue
        /// raises onMessageSend.
        /// </summary>
        public HandAnswerCommandHandler(K12SocketSession session, string name) : base(name)
        {
            this.session = session;
            manager = new MessageQueueManager<StudentHandJsonInfo>(Name);
            manager.onMessageSend += Manager_onMessageSend;
        }

        protected override void Handle(string json)
        {
            var entity = JsonConvert.DeserializeObject<StudentHandJsonInfo>(json);
            // Trailing whitespace is trimmed before the URL is built from the name. A missing
            // zipPackageName throws here.
            entity.zipPackageName = entity.zipPackageName.TrimEnd();
            entity.url = K12FilePathConstants.GetFileUrlAddress(entity.zipPackageName, FileNames.StudentHand);

            manager.AddItem(entity);

            // The sending student's screen is locked right after the request is queued.
            QuickSendHelper.SendLockScreen(session);
        }

        private void Manager_onMessageSend(StudentHandJsonInfo obj)
        {
            EventBusManager.Instance.Publish(obj);
        }
    }
}
