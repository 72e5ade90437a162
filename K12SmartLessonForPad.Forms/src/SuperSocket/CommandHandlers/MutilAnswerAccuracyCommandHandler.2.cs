using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Forwards accuracy data from the tablet as it is to event subscribers.
    /// </summary>
    public class MutilAnswerAccuracyCommandHandler : BaseCommandHandler
    {
        public MutilAnswerAccuracyCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<MutilAswerAccuracyInfo>(json);

            EventBusManager.Instance.Publish(model);
        }
    }
}
