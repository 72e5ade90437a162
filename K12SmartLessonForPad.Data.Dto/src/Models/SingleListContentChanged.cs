using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Raised when the single-class student list has been replaced or updated.
    /// </summary>
    public class SingleListContentChanged : IEventData
    {

    }
}
