using System;
using System.Collections.Generic;
using System.IO;
using K12SmartLessonForPad.EventBus;
using Xunit;

namespace K12SmartLessonForPad.Tests.EventBus
{
    public class EventBusTests
    {
        public class Ping : IEventData { public string Text; }

        public class Recorder : IEventHandler<Ping>
        {
            public readonly List<string> Seen = new List<string>();
            public Ping EventHandle(Ping evt) { Seen.Add(evt.Text); return evt; }
        }

        [Fact]
        public void PublishReachesSubscribersAndUnsubscribeRemovesOnlyTheGivenOne()
        {
            var first = new Recorder();
            var second = new Recorder();
            EventBusManager.Instance.Subscribe<Ping>(first);
            EventBusManager.Instance.Subscribe<Ping>(second);
            var results = new List<Tuple<string, bool>>();
            EventBusManager.Instance.Publish(new Ping { Text = "a" }, (e, ok, ex) => results.Add(Tuple.Create(e.Text, ok)));

            EventBusManager.Instance.Unsubscribe<Ping>(second);
            EventBusManager.Instance.Publish(new Ping { Text = "b" });
            EventBusManager.Instance.Unsubscribe<Ping>(first);

            Assert.Equal(new[] { "a", "b" }, first.Seen);
            Assert.Equal(new[] { "a" }, second.Seen);
            Assert.Equal(new[] { Tuple.Create("a", true), Tuple.Create("a", true) }, results);
        }

        public class Unheard : IEventData { }

        [Fact]
        public void AFailingHandlerOrNoHandlerIsReportedToTheCallback()
        {
            var results = new List<Tuple<bool, Exception>>();
            EventBusManager.Instance.Publish(new Unheard(), (e, ok, ex) => results.Add(Tuple.Create(ok, ex)));
            Action<Unheard> fails = e => throw new InvalidOperationException("boom");
            EventBusManager.Instance.Subscribe(fails);
            EventBusManager.Instance.Publish(new Unheard(), (e, ok, ex) => results.Add(Tuple.Create(ok, ex)));
            EventBusManager.Instance.Unsubscribe(new ActionDelegatedEventHandler<Unheard>(fails));
            EventBusManager.Instance.Publish(new Unheard(), (e, ok, ex) => results.Add(Tuple.Create(ok, ex)));

            Assert.Equal(3, results.Count);
            Assert.False(results[0].Item1);
            Assert.Null(results[0].Item2);
            Assert.False(results[1].Item1);
            Assert.IsType<InvalidOperationException>(results[1].Item2);
            Assert.Null(results[2].Item2);
        }

        public class Registered : IEventData { public int Count; }

        public class RegisteredHandler : IEventHandler<Registered>
        {
            public Registered EventHandle(Registered evt) { evt.Count++; return evt; }
        }

        public class XmlRegistration : MarshalByRefObject
        {
            public int PublishOnce()
            {
                var bus = EventBusManager.RegisterInstanceForXml();
                var evt = new Registered();
                bus.Publish(evt);
                return evt.Count;
            }
        }

        [Fact]
        public void RegistersTheHandlersNamedInTheXmlBesideTheProgram()
        {
            // A fresh application domain, since registration only happens before the bus exists.
            var dir = Path.Combine(Path.GetTempPath(), "k12bus-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var dll in new[] { "K12AdapterLibrary.dll", "K12AnswerAdapter.dll", "K12SmartLessonForPad.Tests.dll", "xunit.assert.dll", "xunit.core.dll", "xunit.abstractions.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(dir, dll));
            // The handler is named twice for one event type: both entries handle it.
            var entry = "<Event><TypeDllName>K12SmartLessonForPad.Tests</TypeDllName>" +
                "<PublishEventType>" + typeof(Registered).FullName + "</PublishEventType>" +
                "<SubscribedDll>K12SmartLessonForPad.Tests</SubscribedDll>" +
                "<SubscribedEvent>" + typeof(RegisteredHandler).FullName + "</SubscribedEvent></Event>";
            File.WriteAllText(Path.Combine(dir, "RegisterEventBus.xml"), "<Events>" + entry + entry + "</Events>");
            var domain = AppDomain.CreateDomain("bus", null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                var registration = (XmlRegistration)domain.CreateInstanceAndUnwrap("K12SmartLessonForPad.Tests", typeof(XmlRegistration).FullName);
                Assert.Equal(2, registration.PublishOnce());
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }
    }
}
