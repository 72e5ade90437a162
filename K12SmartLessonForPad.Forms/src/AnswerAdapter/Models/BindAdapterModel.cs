/*
 * Event-bus payload carrying two strings, Kid and SN.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.AnswerAdapter.Models
{
   public class BindAdapterModel:IEventData
    {
        public string Kid { get; set; }
        public string SN { get; set; }
    }
}
