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
    public class ToolsJobsTests : IDisposable
    {
        private readonly K12SocketServer _server;
        private readonly int _configuredPort;
        private readonly BlockingCollection<K12SocketSession> _connected = new BlockingCollection<K12SocketSession>();
        private readonly Form _main;
        private readonly Thread _ui;
        private readonly ToolsPagesManager _manager;
        private TcpClient _client;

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

            var bootstrap = BootstrapFactory.CreateBootstrap();
            Assert.True(bootstrap.Initialize());
            _server = (K12SocketServer)bootstrap.AppServers.Single(p => p.Name == "mySocketServer");
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            _configuredPort = _server.Config.Port;
            _server.Config.Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _server.NewSessionConnected += session => { K12SessionFactory.AddConnectSession(session); _connected.Add(session); };
            _server.SessionClosed += K12SessionFactory.ClientDisconnectHandler;
            Assert.Equal(StartResult.Success, bootstrap.Start());
            CacheDataFactory.StudentList.Clear();
        }

        public void Dispose()
        {
            EventBusManager.Instance.Unsubscribe((IEventHandler<RandomAnwserInfo>)_manager);
            EventBusManager.Instance.Unsubscribe((IEventHandler<TimerControlInfo>)_manager);
            _client?.Close();
            K12SessionFactory.RemoveClient("t1");
            _server.Stop();
            _server.Config.Port = _configuredPort;
            CacheDataFactory.StudentList.Clear();
            _main.Invoke(new Action(() =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _main).ToList())
                    form.Close();
                Application.ExitThread();
            }));
            _ui.Join(5000);
        }

        // A teacher pad, marked logged in as LoginCommandHandler's callback marks it.
        private NetworkStream Teacher()
        {
            _client = new TcpClient { NoDelay = true, ReceiveTimeout = 5000 };
            _client.Connect(IPAddress.Loopback, _server.Config.Port);
            Assert.True(_connected.TryTake(out var session, 5000));
            session.IsLoggedIn = true;
            session.Kid = "t1";
            session.Type = "T";
            session.HeartBeatTime = DateTime.Now;
            K12SessionFactory.AddNewClient("t1", session);
            return _client.GetStream();
        }

        private static void Send(NetworkStream pad, string json, string key)
        {
            var data = PackageHelper.MessageToBytes(json, key);
            pad.Write(data, 0, data.Length);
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
            var pad = Teacher();

            Send(pad, "{}", "51");

            Assert.NotNull(Shown<FrmRandomAnswer>());
        }

        [Fact]
        public void TimerOpensRunsAndIsShutWhenTheTeacherDisconnects()
        {
            var pad = Teacher();

            Send(pad, "{\"Flag\":\"S\"}", "55");
            var timer = Shown<FrmTimerControl>();
            Assert.NotNull(timer);
            Thread.Sleep(1500);
            _main.Invoke(new Action(() => Assert.True(timer.Seconds >= 1)));

            _client.Close();

            for (int i = 0; i < 100 && !timer.IsDisposed; i++)
                Thread.Sleep(100);
            Assert.True(timer.IsDisposed);
        }
    }
}
