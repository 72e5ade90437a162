/*
 * Contract for handlers that take event data and return the same type.
 */
namespace K12SmartLessonForPad.EventBus
{
    public interface IEventHandler<TEventData> where TEventData : IEventData
    {
        TEventData EventHandle(TEventData evt);
    }
}
