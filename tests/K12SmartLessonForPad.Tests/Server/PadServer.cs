using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The command server started as MainForm starts it (on a free port), with pads on loopback that
    /// frame their requests as pads do. The store does not run under Mono, so no login succeeds: a
    /// pad is marked logged in the way LoginCommandHandler's callback marks it.
    /// </summary>
    public abstract class PadServer : IDisposable
    {
        protected readonly K12SocketServer _server;
        private readonly int _configuredPort;
        private readonly BlockingCollection<K12SocketSession> _connected = new BlockingCollection<K12SocketSession>();
        private readonly List<Pad> _pads = new List<Pad>();

        protected PadServer()
        {
            var bootstrap = BootstrapFactory.CreateBootstrap();
            Assert.True(bootstrap.Initialize());
            _server = (K12SocketServer)bootstrap.AppServers.Single(p => p.Name == "mySocketServer");
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            _configuredPort = _server.Config.Port;
            _server.Config.Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // What MainForm does with a new session.
            _server.NewSessionConnected += session => { K12SessionFactory.AddConnectSession(session); _connected.Add(session); };
            Assert.Equal(StartResult.Success, bootstrap.Start());
            CacheDataFactory.StudentList.Clear();
        }

        /// <summary>A form run on a UI thread, the main context of the managers (as MainForm is).</summary>
        protected Form Main { get; private set; }
        private Thread _ui;

        protected void StartMain()
        {
            // Forms that other tests left on the bus (toolbars, page panels) belong to threads that
            // no longer pump messages: an event that reaches them would wait on them for ever.
            var handlers = (System.Collections.Generic.Dictionary<Type, List<object>>)typeof(K12SmartLessonForPad.EventBus.EventBusManager)
                .GetField("_dicEventHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            lock (typeof(K12SmartLessonForPad.EventBus.EventBusManager).GetField("_syncObject", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(K12SmartLessonForPad.EventBus.EventBusManager.Instance))
                foreach (var list in handlers.Values.Where(l => l != null))
                    list.RemoveAll(h => h is Control);
            var shown = new ManualResetEventSlim();
            _ui = new Thread(() =>
            {
                Main = new Form();
                Main.Shown += (s, e) => shown.Set();
                Application.Run(Main);
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            Assert.True(shown.Wait(10000));
        }

        /// <summary>A manager made on the UI thread as MainForm makes it. In the program its
        /// context is MainForm; here another test's form may come first in Application.OpenForms,
        /// so it is pointed at Main.</summary>
        protected T Manager<T>(Func<T> create)
        {
            T manager = default(T);
            // The manager takes its context in its constructor from Application.OpenForms (MainForm,
            // else the first form): forms left by other tests are set aside meanwhile, so it is Main.
            var forms = (System.Collections.ArrayList)typeof(System.Collections.ReadOnlyCollectionBase)
                .GetProperty("InnerList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Application.OpenForms);
            Main.Invoke(new Action(() =>
            {
                var others = forms.Cast<Form>().Where(f => f != Main).ToList();
                others.ForEach(forms.Remove);
                try { manager = create(); }
                finally { forms.InsertRange(0, others); }
            }));
            if (manager is K12SmartLessonForPad.Forms.Manager.BasePageManager)
                typeof(K12SmartLessonForPad.Forms.Manager.BasePageManager).GetField("_mainContext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, Main);
            return manager;
        }

        /// <summary>Takes a manager off the bus for every event it handles, and the forms and
        /// controllers it holds that subscribed themselves (a toolbar and its page panel), so later
        /// tests' events do not reach them.</summary>
        protected static void Leave(object manager, int depth = 2)
        {
            var off = typeof(K12SmartLessonForPad.EventBus.EventBusManager).GetMethod("Unsubscribe");
            foreach (var i in manager.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(K12SmartLessonForPad.EventBus.IEventHandler<>)))
                for (int n = 0; n < 3; n++)
                    off.MakeGenericMethod(i.GetGenericArguments()).Invoke(K12SmartLessonForPad.EventBus.EventBusManager.Instance, new[] { manager });
            if (depth > 0)
                for (var type = manager.GetType(); type != null && type.Namespace.StartsWith("K12SmartLessonForPad"); type = type.BaseType)
                    foreach (var field in type.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
                        if (field.GetValue(manager) is object held && held.GetType().Namespace?.StartsWith("K12SmartLessonForPad") == true)
                            Leave(held, depth - 1);
        }

        /// <summary>The visible form of type T, waited for up to 10 s.</summary>
        protected T Shown<T>(Func<T, bool> where = null) where T : Form
        {
            T found = null;
            for (int i = 0; i < 100 && found == null; i++)
            {
                Thread.Sleep(100);
                Main.Invoke(new Action(() => found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (where == null || where(f)))));
            }
            return found;
        }

        public virtual void Dispose()
        {
            if (Main != null)
            {
                Main.Invoke(new Action(() =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != Main && !f.InvokeRequired).ToList())
                    {
                        form.Close();
                        form.Dispose();
                    }
                    Application.ExitThread();
                }));
                _ui.Join(5000);
            }
            foreach (var pad in _pads)
            {
                // Off the lists before closing, so no disconnect handler runs for the test's pads.
                if (pad.Session.Kid != null && K12SessionFactory.GetSession(pad.Session.Kid) == pad.Session)
                    K12SessionFactory.RemoveClient(pad.Session.Kid);
                K12SessionFactory.RemoveClient(pad.Session);
                pad.Session.Type = null;
                pad.Client.Close();
            }
            _server.Stop();
            _server.Config.Port = _configuredPort;
            CacheDataFactory.StudentList.Clear();
        }

        protected class Pad
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public K12SocketSession Session;

            public void Send(byte[] data)
            {
                Stream.Write(data, 0, data.Length);
                Stream.Flush();
            }

            public void Send(string json, string key) => Send(PackageHelper.MessageToBytes(json, key));

            public byte[] ReadBytes(int count)
            {
                var data = new byte[count];
                for (int read = 0, n; read < count; read += n)
                {
                    n = Stream.Read(data, read, count - read);
                    if (n == 0)
                        throw new EndOfStreamException();
                }
                return data;
            }

            /// <summary>The next reply: key and UTF-8 body.</summary>
            public Tuple<string, string> ReadReply()
            {
                var header = ReadBytes(14);
                var body = ReadBytes(BitConverter.ToInt32(header, 2));
                return Tuple.Create(Encoding.UTF8.GetString(header, 0, 2), Encoding.UTF8.GetString(body));
            }

            public bool IsClosedByServer()
            {
                try { return Stream.Read(new byte[1], 0, 1) == 0; }
                catch (IOException) { return true; }
            }

            // A heartbeat answered next shows that nothing else was sent before it.
            public void AssertNothingElseWasSent()
            {
                Send("", "02");
                Assert.Equal(Tuple.Create("02", ""), ReadReply());
            }
        }

        protected Pad Connect()
        {
            var client = new TcpClient { NoDelay = true, ReceiveTimeout = 5000 };
            client.Connect(IPAddress.Loopback, _server.Config.Port);
            Assert.True(_connected.TryTake(out var session, 5000));
            var pad = new Pad { Client = client, Stream = client.GetStream(), Session = session };
            _pads.Add(pad);
            return pad;
        }

        // What LoginCommandHandler's callback sets on a session whose login the store accepted.
        protected Pad LoggedIn(string type, string kid)
        {
            var pad = Connect();
            pad.Session.IsLoggedIn = true;
            pad.Session.Kid = kid;
            pad.Session.Type = type;
            pad.Session.Name = kid;
            pad.Session.HeartBeatTime = DateTime.Now;
            K12SessionFactory.AddNewClient(kid, pad.Session);
            if (type == "S")
                CacheDataFactory.StudentList.Add(new StudentInfo { Kid = kid, Name = kid });
            return pad;
        }
    }
}
