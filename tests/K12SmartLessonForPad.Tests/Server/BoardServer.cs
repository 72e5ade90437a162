using System;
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
                    form.Close();
                Application.ExitThread();
            }));
            _ui.Join(5000);
        }

        /// <summary>A manager made on the UI thread as MainForm makes it, with this test's form as its context.</summary>
        protected T Manager<T>(Func<T> create) where T : BasePageManager
        {
            var manager = (T)_main.Invoke(create);
            typeof(BasePageManager).GetField("_mainContext", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, _main);
            return manager;
        }

        /// <summary>Subscribed as MainForm subscribes it, unsubscribed when the test ends.</summary>
        protected void Subscribe<T>(IEventHandler<T> handler) where T : class, IEventData
        {
            EventBusManager.Instance.Subscribe(handler);
            _undo.Add(() => EventBusManager.Instance.Unsubscribe(handler));
        }

        /// <summary>The first visible form of type T of this test's UI thread, waited for up to 10 s.</summary>
        protected T Shown<T>() where T : Form
        {
            T found = null;
            for (int i = 0; i < 100 && found == null; i++)
            {
                Thread.Sleep(100);
                _main.Invoke(new Action(() => found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !f.InvokeRequired)));
            }
            return found;
        }

        /// <summary>Reads a form's state on the UI thread.</summary>
        protected R OnUi<R>(Func<R> read) => (R)_main.Invoke(read);
    }
}
