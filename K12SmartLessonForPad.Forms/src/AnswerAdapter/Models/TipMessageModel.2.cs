/*
 * Event-bus payloads: one carries an integer flag, the other carries no data.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.AnswerAdapter.Models
{
    public class TipMessageModel : IEventData
    {
        public int flag { get; set; }
    }

    public class AdpaterQuestionSendModel : IEventData
    {
    }
}
