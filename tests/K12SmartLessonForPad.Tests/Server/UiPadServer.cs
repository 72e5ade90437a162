using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Manager;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The command server of PadServer with a form running on a UI thread as the main context,
    /// for the jobs whose managers open screens. Forms the test opened are closed at the end.
    /// </summary>
    public abstract class UiPadServer : PadServer
    {
        protected readonly Form _main;
        private readonly Thread _ui;

        protected UiPadServer()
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
            _main.Invoke(new Action(() =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _main).ToList())
                    form.Close();
                Application.ExitThread();
            }));
            _ui.Join(5000);
        }

        // In the program the context is MainForm; here another test's form may come first in
        // Application.OpenForms, so the manager is pointed at the form this test runs.
        protected T OnMain<T>(T manager) where T : BasePageManager
        {
            typeof(BasePageManager).GetField("_mainContext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, _main);
            return manager;
        }

        protected T Shown<T>() where T : Form
        {
            T found = null;
            for (int i = 0; i < 100 && found == null; i++)
            {
                Thread.Sleep(100);
                _main.Invoke(new Action(() => found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)));
            }
            return found;
        }
    }
}
