/*
 * Event data carrying a single uid string.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    public class WritingPadRushAnswerModel : IEventData
    {
        public string uid { get; set; }
    }
}
