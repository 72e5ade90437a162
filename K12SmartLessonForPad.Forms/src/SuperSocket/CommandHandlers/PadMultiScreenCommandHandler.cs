using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.MultiScreen;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class PadMultiScreenCommandHandler : BaseCommandHandler
    {
        public PadMultiScreenCommandHandler() : base("83")
        {
        }

        public override void Handle(string json)
        {
            // The JSON is read twice: once for cmd, then again into the payload type for that cmd.
            // Unknown cmd values have no effect.
            var basicModel = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if (basicModel.cmd == 1)
            {
                var model = JsonConvert.DeserializeObject<PadBasicModel<MultiScreenControlModel>>(json);
                EventBusManager.Instance.Publish(model.data);

                return;
            }
            if (basicModel.cmd == 3)
            {
                var model = JsonConvert.DeserializeObject<PadBasicModel<MultiScreenDistributeSubjectModel>>(json);
                EventBusManager.Instance.Publish(model.data);

                return;
            }

            if (basicModel.cmd == 4)
            {
                // cmd 4 carries no payload, so an empty event is published.
                EventBusManager.Instance.Publish(new MultiScreenRequestStudentScreenOnlineEventModel());
                return;
            }
            
        }
    }
}
