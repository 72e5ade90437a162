using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A touch control command from the pad (command "50").
    /// </summary>
    public class TouchControlInfo : IEventData
    {

    }
}
