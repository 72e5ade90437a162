using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// Carries no data. The event type alone is the signal.
    /// </summary>
    public  class FormCloseInfo:IEventData
    {
    }
}
