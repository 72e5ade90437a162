using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Asks the file services to delete files past their keeping time.
    /// </summary>
    public class ClearExpiredFile : IEventData
    {

    }
}
