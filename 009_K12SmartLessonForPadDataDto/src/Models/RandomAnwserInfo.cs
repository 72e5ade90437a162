using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A random-answer command from the pad.
    /// </summary>
    public class RandomAnwserInfo : IEventData
    {

    }
}
