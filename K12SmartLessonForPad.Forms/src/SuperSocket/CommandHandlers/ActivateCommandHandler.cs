/*
 * Turns an activation message into an event: only messages whose cmd is 1 have their typed data
 * published on the event bus, and all others are dropped.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ActivateCommandHandler : BaseCommandHandler
    {
        public ActivateCommandHandler() : base("71")
        {
        }

        public override void Handle(string json)
        {
            // Reads only the envelope first, so the typed payload is parsed only when cmd is 1.
            if (JsonConvert.DeserializeObject<PadBasicModel>(json).cmd == 1)
            {
                var message = JsonConvert.DeserializeObject<PadBasicModel<PadActivateModel>>(json);
                EventBusManager.Instance.Publish(message.data, null);
            }
         
        }
    }
}
