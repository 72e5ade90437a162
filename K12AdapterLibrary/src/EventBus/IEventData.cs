namespace K12SmartLessonForPad.EventBus
{
    /// <summary>
    /// Marks a class as event data that the event bus can publish to its handlers.
    /// </summary>
    public interface IEventData
    {
    }
}
