using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using System;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Media control results go to the teacher (code 21) only when the subscriber succeeds.
    /// </summary>
    public class PlayMediaCommandHandler : BaseCommandHandler
    {
        public PlayMediaCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var mediaControlInfo = JsonConvert.DeserializeObject<MediaControlInfo>(json);
            EventBusManager.Instance.Publish(mediaControlInfo, CallBack);
        }

        private void CallBack(MediaControlInfo mediaControlInfo, bool result, Exception ex)
        {
            if (result && mediaControlInfo != null)
            {
                // The whole updated model is serialized into the teacher reply, not just a result
                // flag.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(mediaControlInfo), "21"));
            }
        }
    }
}
