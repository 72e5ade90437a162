using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class RandomAnswerCammandHandler : BaseCommandHandler
    {
        private readonly object _syncObject = new object();
        public RandomAnswerCammandHandler() : base("51")
        {
        }

        public override void Handle(string json)
        {
            // Serializes concurrent Handle calls on this instance, so events are published one at
            // a time.
            lock (_syncObject)
            {
                var model = JsonConvert.DeserializeObject<RandomAnwserInfo>(json);
                // A null model publishes nothing.
                if (model==null)
                {
                    return;
                }

                EventBusManager.Instance.Publish(model);
            }
        }
    }
}
