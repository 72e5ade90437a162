using Newtonsoft.Json;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class TouchControlCommandHandler : BaseCommandHandler
    {
        public TouchControlCommandHandler(string name)
            : base(name)
        {
        }

        protected override void Handle(string json)
        {
            //处理json发送
            var info = JsonConvert.DeserializeObject<TouchControlInfo>(json);
            // Published as deserialized, with no null check, for touch-control subscribers.
            EventBusManager.Instance.Publish(info);
        }
    }
}
