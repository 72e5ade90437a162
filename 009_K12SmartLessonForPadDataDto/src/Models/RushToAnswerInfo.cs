using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A rush-to-answer command from the pad (command "57").
    /// </summary>
    public class RushToAnswerInfo : IEventData
    {
        public string ClassKey { get; set; }
    }
}
