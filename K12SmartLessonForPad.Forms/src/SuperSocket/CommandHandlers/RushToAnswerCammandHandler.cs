using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class RushToAnswerCammandHandler : BaseCommandHandler
    {
        public RushToAnswerCammandHandler() : base("57")
        {
        }

        public override void Handle(string json)
        {
            // Only a non-null model is published.
            var rushToAnswerInfo = JsonConvert.DeserializeObject<RushToAnswerInfo>(json);

            if (rushToAnswerInfo != null)
                EventBusManager.Instance.Publish(rushToAnswerInfo);
        }

        /// <summary>
        /// Overrides the base forwarding. The raw JSON is queued to the WebSocket manager under its
        /// ClassKey. A null model queues nothing.
        /// </summary>
        protected override void SendToServer(string json)
        {
            var rushToAnswerInfo = JsonConvert.DeserializeObject<RushToAnswerInfo>(json);
            if (rushToAnswerInfo == null)
            {
                return;

            }

            WebSocketManager.Instance.AddMessage(Name, json, rushToAnswerInfo.ClassKey);
        }
    }
}
