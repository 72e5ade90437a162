using System;
using Newtonsoft.Json;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 随机作答
    /// </summary>
    public class RandomAnswerCammandHandler : BaseCommandHandler
    {
        private K12SocketSession _session;

        private readonly Object _syncObject = new object();

        public RandomAnswerCammandHandler(K12SocketSession session, string name)
            : base(name)
        {
            _session = session;
        }

        protected override void Handle(string json)
        {
            // The lock belongs to this handler instance, so it orders only calls made on this same
            // handler.
            lock (_syncObject)
            {
                var info = JsonConvert.DeserializeObject<RandomAnwserInfo>(json);
                // A body that deserializes to null is dropped without publishing.
                if (info == null)
                {
                    return;
                }

                EventBusManager.Instance.Publish(info);
            }
        }
    }
}
