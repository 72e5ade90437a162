using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Models.EventModels.CorrectingQuestion;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Handles command "48" from student pads. cmd 2 queues a finished correction, cmd 3 publishes
    /// a change of correcting type, and any other cmd is ignored.
    /// </summary>
    public class StudentCorrectingCommandHandler : BaseCommandHandler
    {
        private MessageQueueManager<PadBasicModel<StudentHandJsonInfo>> manager ;
        private K12SocketSession session;
        public StudentCorrectingCommandHandler(K12SocketSession session) : base("48")
        {
            this.session = session;
            // The queue is named after this handler's command. The completion event is published
            // from Manager_onMessageSend, not from Handle.
            manager = new MessageQueueManager<PadBasicModel<StudentHandJsonInfo>>(this.Name);
            manager.onMessageSend+=Manager_onMessageSend;
        }



        public override void Handle(string json)
        {
            PadBasicModel model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            switch(model.cmd)
            {
                case 2:
                    PadBasicModel<StudentHandJsonInfo> entity = JsonConvert.DeserializeObject<PadBasicModel<StudentHandJsonInfo>>(json);
                    StudentHandJsonInfo info = entity.data;
                    // The student id always comes from the connection, never from the payload. It
                    // is later sent as oKid in the completion event.
                    info.oNumber = session.Kid;
                    if (!string.IsNullOrWhiteSpace(info.zipPackageName))
                    {
                        // Trailing whitespace is removed before the name is used to build the
                        // download url.
                        info.zipPackageName = info.zipPackageName.TrimEnd();
                        info.url = K12FilePathConstants.GetFileUrlAddress(info.zipPackageName, FileNames.STUFILES);
                    }
                    manager.AddItem(entity);
                    break;
                case 3:
                    //改变批改类型
                    PadBasicModel<CorrectingTypeChangedEventModel> entityChanged = JsonConvert.DeserializeObject<PadBasicModel<CorrectingTypeChangedEventModel>>(json);
                    EventBusManager.Instance.Publish<CorrectingTypeChangedEventModel>(entityChanged.data);
                    break;
            }
        }

        private void Manager_onMessageSend(PadBasicModel<StudentHandJsonInfo> obj)
        {
           
              // Any exception here, including one from a null data, is discarded so it never
              // leaves the queue callback.
              try
            {
                  EventBusManager.Instance.Publish<StudentSorrectingCompletedModel>(new StudentSorrectingCompletedModel() { kid = obj.data.kid, oKid = obj.data.oNumber });
              }
            catch (Exception)
            {
            }
        }
    }
}
