using Newtonsoft.Json;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Publishes rush-answer requests from tablets.
    /// </summary>
    public class RushToAnswerCammandHandler : BaseCommandHandler
    {
        private K12SocketSession _session;

        public RushToAnswerCammandHandler(string name)
            : base(name)
        {
        }

        protected override void Handle(string json)
        {
            // A null result is dropped; anything else is published unchanged.
            var info = JsonConvert.DeserializeObject<RushToAnswerInfo>(json);
            if (info != null)
            {
                EventBusManager.Instance.Publish(info);
            }
        }
    }
}
