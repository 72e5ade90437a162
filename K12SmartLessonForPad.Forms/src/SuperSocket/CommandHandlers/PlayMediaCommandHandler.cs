using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class PlayMediaCommandHandler : BaseCommandHandler
    {
        public PlayMediaCommandHandler() : base("21")
        {
        }

        public override void Handle(string json)
        {
            var mediaControlInfo = JsonConvert.DeserializeObject<MediaControlInfo>(json);
            // The teacher is answered only when the subscriber reports success and the model is
            // non-null.
            EventBusManager.Instance.Publish(mediaControlInfo, CallBack);
        }

        private void CallBack(MediaControlInfo mediaControlInfo, bool result, System.Exception ex)
        {
            if (result && mediaControlInfo!=null)
            {
                // Unlike the flash reply, the whole media model is echoed back under "21".
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(mediaControlInfo), "21"));
            }
        }
    }
}
