using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel;
using K12SmartLessonForPad.Forms.Models.MultiScreen;
using K12SmartLessonForPad.Forms.SuperSocket;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The command server started as MainForm starts it (on a free port), with pads on loopback that
    /// frame their requests as pads do. The tests' domain has no store (logins through the store are
    /// tested in the started program, MainStartTests), so a pad is marked logged in the way
    /// LoginCommandHandler's callback marks it.
    /// </summary>
    public abstract class PadServer : IDisposable
    {
        protected readonly K12SocketServer _server;
        private readonly int _configuredPort;
        private readonly BlockingCollection<K12SocketSession> _connected = new BlockingCollection<K12SocketSession>();
        private readonly List<Pad> _pads = new List<Pad>();
        /// <summary>Run first in Dispose: unsubscribe and put back what a test set.</summary>
        protected readonly List<Action> _undo = new List<Action>();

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

        public virtual void Dispose()
        {
            _undo.ForEach(p => p());
            foreach (var pad in _pads)
            {
                // Off the lists before closing, so no disconnect handler runs for the test's pads.
                if (pad.Session.Kid != null && K12SessionFactory.GetSession(pad.Session.Kid) == pad.Session)
                    K12SessionFactory.RemoveClient(pad.Session.Kid);
                K12SessionFactory.RemoveClient(pad.Session);
                if (pad.Session.Type == "P")
                    K12PCSessionManager.RemoveSession(pad.Session);
                if (pad.Session.Type == "A")
                    K12ApplicationSessionManager.RemoveSession(pad.Session);
                pad.Session.Type = null;
                pad.Client.Close();
            }
            _server.Stop();
            _server.Config.Port = _configuredPort;
            CacheDataFactory.StudentList.Clear();
        }

        /// <summary>Events of type T published on the bus while the test runs.</summary>
        protected List<T> Seen<T>() where T : class, IEventData
        {
            var seen = new List<T>();
            // Insert stores the event before the count grows (Add grows the count first), so a
            // test that sees the count has the event.
            Action<T> add = e => { lock (seen) seen.Insert(seen.Count, e); };
            EventBusManager.Instance.Subscribe(add);
            _undo.Add(() => EventBusManager.Instance.Unsubscribe(new ActionDelegatedEventHandler<T>(add)));
            return seen;
        }

        /// <summary>The file under the nginx folder that a link of K12FilePathConstants names.</summary>
        protected static string FileOf(string link) => Path.Combine(NginxConfig.BasicFileFolder, link.Substring(link.IndexOf('/', "http://".Length) + 1));

        protected internal static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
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

        // One block of a multi-block request, in the layout K12ReceiveFilter reads.
        protected static byte[] Block(string key, byte[] body, int total, int number)
        {
            return Encoding.UTF8.GetBytes(key).Concat(BitConverter.GetBytes(body.Length))
                .Concat(BitConverter.GetBytes(total)).Concat(BitConverter.GetBytes(number)).Concat(body).ToArray();
        }

        // What LoginCommandHandler's callback sets on a session whose login the store accepted:
        // teachers and pads join the session list, group PCs ("P") and the aid app ("A") leave
        // the pads' lists for their own.
        protected Pad LoggedIn(string type, string kid, string name = null)
        {
            var pad = Connect();
            pad.Session.IsLoggedIn = true;
            pad.Session.Kid = kid;
            pad.Session.Type = type;
            pad.Session.Name = name ?? kid;
            pad.Session.HeartBeatTime = DateTime.Now;
            if (type == "P")
            {
                K12SessionFactory.RemoveClient(pad.Session);
                K12PCSessionManager.AddSession(kid, pad.Session);
                EventBusManager.Instance.Publish(new MultiScreenLoginEventModel(kid, pad.Session.Name, true));
                return pad;
            }
            if (type == "A")
            {
                K12SessionFactory.RemoveClient(pad.Session);
                K12ApplicationSessionManager.AddSession(kid, pad.Session);
                EventBusManager.Instance.Publish(new MultiScreenAidAppLoginEventModel());
                return pad;
            }
            K12SessionFactory.AddNewClient(kid, pad.Session);
            if (type == "S")
                CacheDataFactory.StudentList.Add(new StudentInfo { Kid = kid, Name = kid });
            return pad;
        }
    }
}
