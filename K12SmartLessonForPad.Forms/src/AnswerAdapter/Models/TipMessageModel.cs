/*
 * Event-bus payload carrying a single integer flag.
 */
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.AnswerAdapter.Models
{
    public class TipMessageModel : IEventData
    {
        public int flag { get; set; }
    }
}
