using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Raised when the setting that turns off the single-class student list changes.
    /// </summary>
    public class SingleListEnabledChanged : IEventData
    {
        public SingleListEnabledChanged(bool listDisabled)
        {
            ListDisabled = listDisabled;
        }

        public bool ListDisabled { get; set; }
    }
}
