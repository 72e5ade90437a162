/*
 * Event-bus payload that wraps one ReceiveAnswer record so subscribers can receive it through the
 * bus.
 */
using K12SmartLessonForPad.EventBus;

namespace K12AdapterLibrary.Models.EventModel
{
    public class ReceiveAnswerEventData : IEventData
    {
        public ReceiveAnswerEventData(ReceiveAnswer answer)
        {
            Answer = answer;
        }

        public ReceiveAnswer Answer { get; set; }
    
    }
}
