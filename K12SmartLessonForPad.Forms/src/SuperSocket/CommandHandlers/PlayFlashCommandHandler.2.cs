using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using System;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Flash control results are reported to the teacher (code 20) only when the subscriber
    /// succeeds.
    /// </summary>
    public class PlayFlashCommandHandler : BaseCommandHandler
    {
        public PlayFlashCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var flashControlInfo = JsonConvert.DeserializeObject<FlashControlInfo>(json);
            EventBusManager.Instance.Publish(flashControlInfo, CallBack);
        }

        private void CallBack(FlashControlInfo flashControlInfo, bool result, Exception arg3)
        {
            if (result && flashControlInfo != null)
            {
                // The teacher reply carries only the Result value set by the subscriber.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes($"{{\"Result\":\"{flashControlInfo.Result}\"}}", "20"));
            }
        }
    }
}
