using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Tests.Server;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Tools
{
    /// <summary>
    /// The classroom tools (issue 10) through the command server started as MainForm starts it and
    /// a ToolsPagesManager created and subscribed as MainForm does, with a form running on a UI
    /// thread as the main context. A pad is marked logged in the way LoginCommandHandler's callback
    /// marks it (the store does not run under Mono).
    /// </summary>
    public class ToolsJobsTests : PadServer
    {
        private readonly Form _main;
        private readonly Thread _ui;
        private readonly ToolsPagesManager _manager;

        public ToolsJobsTests()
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
            _manager = new ToolsPagesManager();
            // In the program the context is MainForm; here another test's form may come first in
            // Application.OpenForms, so the manager is pointed at the form this test runs.
            typeof(BasePageManager).GetField("_mainContext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(_manager, _main);
            EventBusManager.Instance.Subscribe((IEventHandler<RandomAnwserInfo>)_manager);
            EventBusManager.Instance.Subscribe((IEventHandler<TimerControlInfo>)_manager);

            _server.SessionClosed += K12SessionFactory.ClientDisconnectHandler;
        }

        public override void Dispose()
        {
            EventBusManager.Instance.Unsubscribe((IEventHandler<RandomAnwserInfo>)_manager);
            EventBusManager.Instance.Unsubscribe((IEventHandler<TimerControlInfo>)_manager);
            base.Dispose();
            _main.Invoke(new Action(() =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _main).ToList())
                    form.Close();
                Application.ExitThread();
            }));
            _ui.Join(5000);
        }

        private T Shown<T>() where T : Form
        {
            T found = null;
            for (int i = 0; i < 100 && found == null; i++)
            {
                Thread.Sleep(100);
                _main.Invoke(new Action(() => found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)));
            }
            return found;
        }

        [Fact]
        public void RandomPick51ShowsTheStudentsGrid()
        {
            CacheDataFactory.StudentList.Add(new StudentInfo { Kid = "s1", Name = "s1", SNumber = "1" });
            CacheDataFactory.StudentList.Add(new StudentInfo { Kid = "s2", Name = "s2", SNumber = "2" });
            LoggedIn("T", "t1").Send("{}", "51");

            Assert.NotNull(Shown<FrmRandomAnswer>());
        }

        [Fact]
        public void TimerOpensRunsAndIsShutWhenTheTeacherDisconnects()
        {
            var teacher = LoggedIn("T", "t1");

            teacher.Send("{\"Flag\":\"S\"}", "55");
            var timer = Shown<FrmTimerControl>();
            Assert.NotNull(timer);
            Thread.Sleep(1500);
            _main.Invoke(new Action(() => Assert.True(timer.Seconds >= 1)));

            teacher.Client.Close();

            for (int i = 0; i < 100 && !timer.IsDisposed; i++)
                Thread.Sleep(100);
            Assert.True(timer.IsDisposed);
        }
    }
}
