/*
 * Routes event objects to handlers through a static dictionary that maps each event Type to a list
 * of handler objects. The list is filled from an XML file at startup or by Subscribe calls.
 * Publish looks up the list by the generic argument, runs each handler in list order and reports
 * each result, or the first exception, through an optional callback. Because the dictionary is
 * static, handlers loaded from XML before the instance exists are seen by it. Subscribe and
 * Unsubscribe edit the lists under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace K12SmartLessonForPad.EventBus
{
    /// <summary>
    /// 事件总线
    /// </summary>
    public class EventBusManager
    {
        private static EventBusManager _eventBus = null;

        public static EventBusManager Instance
        {
            get
            {

                // Creates the instance on its first read; it shares the static dictionary, so
                // entries stored before or after this point are visible to it.
                return (_eventBus == null) ? (_eventBus = new EventBusManager()) : _eventBus;
            }

        }

        /// <summary>
        /// Reads RegisterEventBus.xml from the app base directory. Each Event element loads one
        /// event type and creates one subscriber with its parameterless constructor, added after
        /// the ones already held for that type. Registration happens only while no
        /// instance exists, so it must run before the first use of Instance.
        /// </summary>
        public static EventBusManager RegisterInstanceForXml()
        {
            if (_eventBus == null)
            {
                string XmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RegisterEventBus.xml");
                var xml = XElement.Load(XmlPath);

                foreach (var ele in xml.Elements("Event"))
                {
                    List<object> lstParam = new List<object>();
                    // TypeDllName and PublishEventType name the assembly and event type that
                    // become the dictionary key; SubscribedDll and SubscribedEvent name the
                    // handler class to instantiate.
                    Type publishEvent = Assembly.Load(ele.Element("TypeDllName").Value).GetType(ele.Element("PublishEventType").Value);
                    Assembly sub = Assembly.Load(ele.Element("SubscribedDll").Value);
                    // Stored as object; Publish later casts it with 'as' to IEventHandler of the
                    // key type, so the class must implement that interface or the call throws
                    // inside Publish's try and reaches the callback as a failure.
                    lstParam.Add(Activator.CreateInstance(sub.GetType(ele.Element("SubscribedEvent").Value)));
                    // Several Event elements may name the same event type; their handlers then run
                    // in file order during Publish.
                    if (_dicEventHandler.ContainsKey(publishEvent)) _dicEventHandler[publishEvent].AddRange(lstParam);
                    else _dicEventHandler[publishEvent] = lstParam;
                }

                // Set only after the whole file has loaded; if loading throws, _eventBus stays
                // null, so a later call reads the file again while the entries added before the
                // failure stay in the dictionary.
                _eventBus = new EventBusManager();
            }
            return _eventBus;
        }
        /// <summary>
        /// Keys by typeof(TEventData), the generic argument, so a handler subscribed for a base
        /// event type is not reached when a derived type is published, and the reverse. Duplicates
        /// are not checked: subscribing the same handler twice makes it run twice per Publish.
        /// </summary>
        public void Subscribe<TEventData>(IEventHandler<TEventData> eventHandler) where TEventData : IEventData
        {
            lock (_syncObject)
            {
                var type = typeof(TEventData);
                if (_dicEventHandler.ContainsKey(type))
                {
                    List<object> lstEventHandler = _dicEventHandler[type];
                    if (lstEventHandler != null)
                    {
                        lstEventHandler.Add(eventHandler);
                    }
                    else
                    {
                        lstEventHandler = new List<object> { eventHandler };
                    }
                }
                else
                {
                    _dicEventHandler.Add(type, new List<object> { eventHandler });
                }
            }
        }

        /// <summary>
        /// Each call creates a new wrapper; passing a wrapper around the same delegate to
        /// Unsubscribe removes it, because the wrappers compare equal.
        /// </summary>
        public void Subscribe<TEventData>(Action<TEventData> eventHandlerFunc) where TEventData : IEventData
        {
            Subscribe(new ActionDelegatedEventHandler<TEventData>(eventHandlerFunc));
        }

        /// <summary>
        /// Takes the lock once per item, not once for the whole batch, and adds items in
        /// enumeration order.
        /// </summary>
        public void Subscribe<TEvent>(IEnumerable<IEventHandler<TEvent>> eventHandlers) where TEvent : IEventData
        {
            foreach (var item in eventHandlers)
            {
                Subscribe(item);
            }
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread, in subscription order, chosen by
        /// TEventData rather than by tEvent's runtime type.
        /// </summary>
        public void Publish<TEventData>(TEventData tEvent, Action<TEventData, bool, Exception> callback = null) where TEventData : IEventData
        {
            var type = typeof(TEventData);
            // An empty list, for example after the last Unsubscribe, counts the same as no entry.
            if (_dicEventHandler.ContainsKey(type) && _dicEventHandler[type] != null && _dicEventHandler[type].Count > 0)
            {
                var lstOp = _dicEventHandler[type];
                try
                {
                    foreach (var op in lstOp)
                    {
                        // The callback fires once per handler, with that handler's return value
                        // and true.
                        var result = (op as IEventHandler<TEventData>).EventHandle(tEvent);
                        if (callback != null)
                            callback(result, true, null);
                    }
                }
                catch (Exception ex)
                {
                    // A throwing handler ends the loop, so later handlers are skipped; the
                    // callback gets the original event, false and the exception.
                    if (callback != null)
                        callback(tEvent, false, ex);
                }
            }
            else
            {
                // False with a null exception tells the caller that nobody was subscribed for this
                // type.
                if (callback != null)
                    callback(tEvent, false, null);
            }
        }

        public void Unsubscribe<TEventData>(IEventHandler<TEventData> eventHandler) where TEventData : IEventData
        {
            lock (_syncObject)
            {
                var type = typeof(TEventData);
                if (_dicEventHandler.ContainsKey(type))
                {
                    var lstEventHandler = _dicEventHandler[type];
                    if (lstEventHandler != null)
                    {
                        // Handlers match by Equals: the same instance, or a wrapper of the same
                        // delegate.
                        if (lstEventHandler.Exists(deh => eventHandlerEquals(deh, eventHandler)))
                        {
                            // Only the first match is removed, so a handler subscribed twice needs
                            // two calls; a handler that is not found is ignored.
                            var willRemove = lstEventHandler.First(deh => eventHandlerEquals(deh, eventHandler));
                            lstEventHandler.Remove(willRemove);
                        }
                    }
                }
            }
        }

        private readonly object _syncObject = new object();//Guard the lists

        /// <summary>
        /// Calls Equals on the stored object, so the stored class decides the match:
        /// ActionDelegatedEventHandler compares delegates, other classes use their own Equals.
        /// </summary>
        private readonly Func<object, object, bool> eventHandlerEquals = ((o1, o2) =>
        {
            return o1.Equals(o2);
        });

        /// <summary>
        /// Static, so every EventBusManager shares it and RegisterInstanceForXml can fill it before
        /// any instance exists.
        /// </summary>
        private static Dictionary<Type, List<object>> _dicEventHandler = new Dictionary<Type, List<object>>();
    }
}
