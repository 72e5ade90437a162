/*
 * Wraps an Action<TEventData> as an IEventHandler<TEventData> so a plain delegate can be
 * subscribed to the event bus. Two wrappers compare equal when their delegates are equal, which
 * lets Unsubscribe find a handler when given a new wrapper around the same delegate.
 */
using System;

namespace K12SmartLessonForPad.EventBus
{
    /// <summary>
    /// 默认委托类
    /// </summary>
    /// <typeparam name="TEventData"></typeparam>
    public sealed class ActionDelegatedEventHandler<TEventData> : IEventHandler<TEventData> where TEventData : IEventData
    {
        private readonly Action<TEventData> action;

        public ActionDelegatedEventHandler(Action<TEventData> action)
        {
            this.action = action;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            var other = obj as ActionDelegatedEventHandler<TEventData>;

            if (other == null)
            {
                return false;
            }

            // Delegate equality compares target and method, so separately created wrappers around
            // one delegate match here.
            return Equals(action, other.action);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public TEventData EventHandle(TEventData message)
        {
            action(message);
            // This is the result a Publish callback receives for wrapped delegates:
            // default(TEventData), not the message that was handled.
            return default(TEventData);
        }
    }
}
