using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A USB-disk command from the pad.
    /// </summary>
    public class FlashDiskInfo : IEventData
    {

    }
}
