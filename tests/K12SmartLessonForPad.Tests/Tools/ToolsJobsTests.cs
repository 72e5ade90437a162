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
        private readonly ToolsPagesManager _manager;

        public ToolsJobsTests()
        {
            StartMain();
            _manager = Manager(() => new ToolsPagesManager());
            EventBusManager.Instance.Subscribe((IEventHandler<RandomAnwserInfo>)_manager);
            EventBusManager.Instance.Subscribe((IEventHandler<TimerControlInfo>)_manager);

            _server.SessionClosed += K12SessionFactory.ClientDisconnectHandler;
        }

        public override void Dispose()
        {
            EventBusManager.Instance.Unsubscribe((IEventHandler<RandomAnwserInfo>)_manager);
            EventBusManager.Instance.Unsubscribe((IEventHandler<TimerControlInfo>)_manager);
            base.Dispose();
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
            Main.Invoke(new Action(() => Assert.True(timer.Seconds >= 1)));

            teacher.Client.Close();

            for (int i = 0; i < 100 && !timer.IsDisposed; i++)
                Thread.Sleep(100);
            Assert.True(timer.IsDisposed);
        }
    }
}
