using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A Flash command from the pad; Result goes back by name.
    /// </summary>
    public class FlashControlInfo : IEventData
    {
        public int Flag { get; set; }
        public string FileName { get; set; }
        public ResultType Result { get; set; }
    }
}
