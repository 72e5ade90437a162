using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The command server with a form running on its own UI thread as MainForm. Managers that open
    /// boards are made on that thread (their constructors create forms) and pointed at that form:
    /// BasePageManager takes Application.OpenForms[0] otherwise, which may be a form another test
    /// left on a thread that no longer pumps, so the board's Invoke never ran.
    /// </summary>
    public abstract class BoardServer : PadServer
    {
        protected readonly Form _main;
        private readonly Thread _ui;

        protected BoardServer()
        {
            // Forms that other tests left on the bus (toolbars, page panels) belong to threads that
            // no longer pump messages: an event that reaches them would wait on them for ever.
            var handlers = (Dictionary<Type, List<object>>)typeof(EventBusManager)
                .GetField("_dicEventHandler", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (typeof(EventBusManager).GetField("_syncObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(EventBusManager.Instance))
                foreach (var list in handlers.Values.Where(l => l != null))
                    list.RemoveAll(h => h is Control);
            var shown = new ManualResetEventSlim();
            Form main = null;
            var ui = _ui = new Thread(() =>
            {
                main = new Form();
                main.Shown += (s, e) => shown.Set();
                Application.Run(main);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.Wait(10000));
            _main = main;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Only the forms of this test's UI thread: another thread's forms are not ours to close.
            _main.Invoke(new Action(() =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _main && !f.InvokeRequired).ToList())
                {
                    form.Close();
                    form.Dispose();
                }
                Application.ExitThread();
            }));
            _ui.Join(5000);
        }

        /// <summary>A manager made on the UI thread as MainForm makes it, with this test's form as its context.</summary>
        protected T Manager<T>(Func<T> create)
        {
            T manager = default(T);
            // The manager takes its context in its constructor from Application.OpenForms (MainForm,
            // else the first form): forms left by other tests are set aside meanwhile.
            var forms = (ArrayList)typeof(ReadOnlyCollectionBase)
                .GetProperty("InnerList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Application.OpenForms);
            _main.Invoke(new Action(() =>
            {
                var others = forms.Cast<Form>().Where(f => f != _main).ToList();
                others.ForEach(forms.Remove);
                try { manager = create(); }
                finally { forms.InsertRange(0, others); }
            }));
            if (manager is BasePageManager)
                typeof(BasePageManager).GetField("_mainContext", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, _main);
            return manager;
        }

        /// <summary>Takes a manager off the bus for every event it handles, and the forms and
        /// controllers it holds that subscribed themselves (a toolbar and its page panel), so later
        /// tests' events do not reach them.</summary>
        protected static void Leave(object manager, int depth = 2)
        {
            var off = typeof(EventBusManager).GetMethod("Unsubscribe");
            foreach (var i in manager.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEventHandler<>)))
                for (int n = 0; n < 3; n++)
                    off.MakeGenericMethod(i.GetGenericArguments()).Invoke(EventBusManager.Instance, new[] { manager });
            if (depth > 0)
                for (var type = manager.GetType(); type != null && type.Namespace.StartsWith("K12SmartLessonForPad"); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        if (field.GetValue(manager) is object held && held.GetType().Namespace?.StartsWith("K12SmartLessonForPad") == true)
                            Leave(held, depth - 1);
        }

        /// <summary>Subscribed as MainForm subscribes it, unsubscribed when the test ends.</summary>
        protected void Subscribe<T>(IEventHandler<T> handler) where T : class, IEventData
        {
            EventBusManager.Instance.Subscribe(handler);
            _undo.Add(() => EventBusManager.Instance.Unsubscribe(handler));
        }

        /// <summary>The first visible form of type T of this test's UI thread, waited for up to 10 s.</summary>
        protected T Shown<T>(Func<T, bool> where = null) where T : Form
        {
            T found = null;
            for (int i = 0; i < 100 && found == null; i++)
            {
                Thread.Sleep(100);
                _main.Invoke(new Action(() => found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !f.InvokeRequired && (where == null || where(f)))));
            }
            return found;
        }

        /// <summary>Reads a form's state on the UI thread.</summary>
        protected R OnUi<R>(Func<R> read) => (R)_main.Invoke(read);
    }
}
