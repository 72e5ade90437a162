/*
 * Deserializes command "30" whiteboard operations and publishes them on the event bus; no reply is
 * sent.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class BoardAnnotationCommandHandler : BaseCommandHandler
    {
        public BoardAnnotationCommandHandler()
            : base("30")
        {
        }
        public override void Handle(string json)
        {
            var msg = JsonConvert.DeserializeObject<WhiteBoardOperate>(json);
            //广播事件
            EventBusManager.Instance.Publish(msg);
        }
    }
}
