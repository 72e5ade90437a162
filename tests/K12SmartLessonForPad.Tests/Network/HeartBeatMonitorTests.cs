using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.SuperSocket;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Network
{
    public class HeartBeatMonitorTests
    {
        /// <summary>
        /// Two group PCs ("P" sessions of K12PCSessionManager) on the command server started as
        /// MainForm starts it; both beat once through "02", then one goes silent for 37 s (its
        /// last beat is set back) and the heartbeat monitor closes it alone.
        /// </summary>
        [Fact]
        public void SessionSilentForMoreThan36SecondsIsClosed()
        {
            var bootstrap = BootstrapFactory.CreateBootstrap();
            Assert.True(bootstrap.Initialize());
            Assert.Equal(StartResult.Success, bootstrap.Start());
            var server = (K12SocketServer)bootstrap.AppServers.First(p => p.Name == "mySocketServer");
            var connected = new BlockingCollection<K12SocketSession>();
            var closed = new BlockingCollection<Tuple<K12SocketSession, CloseReason>>();
            server.NewSessionConnected += connected.Add;
            server.SessionClosed += (s, r) => closed.Add(Tuple.Create(s, r));
            try
            {
                using (var silent = new TcpClient("127.0.0.1", server.Config.Port))
                using (var beating = new TcpClient("127.0.0.1", server.Config.Port))
                {
                    var sessions = new[] { Login(connected), Login(connected) };
                    HeartBeat(silent);
                    HeartBeat(beating);
                    var silentSession = sessions.Single(s => s.RemoteEndPoint.Port == ((System.Net.IPEndPoint)silent.Client.LocalEndPoint).Port);
                    silentSession.HeartBeatTime = DateTime.Now.AddSeconds(-37);

                    K12PCSessionManager.MonitorHeartBeatTime();

                    Assert.True(closed.TryTake(out var close, 5000));
                    Assert.Same(silentSession, close.Item1);
                    Assert.Equal(CloseReason.TimeOut, close.Item2);
                    Assert.Equal(0, silent.GetStream().Read(new byte[1], 0, 1));
                    HeartBeat(beating);
                    Assert.DoesNotContain(silentSession, K12PCSessionManager.Sessions);
                }
            }
            finally
            {
                server.Stop();
                foreach (var session in K12PCSessionManager.Sessions)
                    K12PCSessionManager.RemoveSession(session);
            }
        }

        // What the "P" login does with a connected session.
        static K12SocketSession Login(BlockingCollection<K12SocketSession> connected)
        {
            Assert.True(connected.TryTake(out var session, 5000));
            session.Type = "P";
            session.Kid = Guid.NewGuid().ToString();
            session.HeartBeatTime = DateTime.Now;
            K12PCSessionManager.AddSession(session.Kid, session);
            return session;
        }

        static void HeartBeat(TcpClient client)
        {
            var request = PackageHelper.MessageToBytes("", "02");
            client.GetStream().Write(request, 0, request.Length);
            var reply = new byte[14];
            client.ReceiveTimeout = 5000;
            for (int read = 0, n; read < reply.Length; read += n)
            {
                n = client.GetStream().Read(reply, read, reply.Length - read);
                Assert.NotEqual(0, n);
            }
            Assert.Equal(PackageHelper.MessageToBytes("", "02"), reply);
        }
    }
}
