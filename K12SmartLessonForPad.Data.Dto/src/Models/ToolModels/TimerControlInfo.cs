namespace K12SmartLessonForPad.Data.Dto.Models.ToolModels
{
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// Timer control message; Flag is a TimerControlType name.
    /// </summary>
    public class TimerControlInfo : IEventData
    {
        public string Flag { get; set; }
    }
}
