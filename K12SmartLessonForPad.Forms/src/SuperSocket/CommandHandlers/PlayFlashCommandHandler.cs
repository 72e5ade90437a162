using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class PlayFlashCommandHandler : BaseCommandHandler
    {
        public PlayFlashCommandHandler() : base("20")
        {
        }

        public override void Handle(string json)
        {
            var flashControlInfo = JsonConvert.DeserializeObject<FlashControlInfo>(json);
            // Callback runs when the subscriber finishes. The teacher is answered only on success
            // with a non-null model.
            EventBusManager.Instance.Publish(flashControlInfo, CallBack);
        }

        private void CallBack(FlashControlInfo flashControlInfo, bool result, System.Exception arg3)
        {
            if (result&&flashControlInfo!=null)
            {
                // Only the Result field goes back, under the same command "20".
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes($"{{\"Result\":\"{flashControlInfo.Result}\"}}", "20"));
            }
        }
    }
}
