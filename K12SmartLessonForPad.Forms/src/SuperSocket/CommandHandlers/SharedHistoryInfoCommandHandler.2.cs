using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using System;
using K12SmartLesson.Common.Helpers;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class SharedHistoryInfoCommandHandler : BaseCommandHandler
    {
        public SharedHistoryInfoCommandHandler(string name)
            : base(name)
        {
        }


        /// <summary>
        /// The request body is not read; the query is always built from the cached teacher and
        /// class ids.
        /// </summary>
        protected override void Handle(string json)
        {
            EventBusManager.Instance.Publish(new SharedHistoryInfo()
            {
                TeacherId = CacheDataFactory.TeacherKid,
                ClassId = CacheDataFactory.ClassId
            }, Callback);
        }


        private void Callback(SharedHistoryInfo info, bool bl, Exception ex)
        {
            if (bl)
            {
                // The filled info goes back to the teacher under this handler's own command name,
                // and only when publishing reports success.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(
                    JsonConvert.SerializeObject(info), Name));
            }
        }

    }
}
