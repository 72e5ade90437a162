/*
 * Event data carrying a single isStart flag.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    public class WritingPadRushStatusModel : IEventData
    {
        public bool isStart { get; set; }
    }
}
