using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A USB-disk share command from the pad.
    /// </summary>
    public class FlashDiskShare : IEventData
    {

    }
}
