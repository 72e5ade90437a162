using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12AdapterLibrary.Models.EventModel;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The command server started as MainForm starts it (BootstrapFactory, the superSocket section
    /// of the config, the server named "mySocketServer"), moved to a free port, and a client on
    /// loopback that frames its requests as a pad does.
    /// </summary>
    public class CommandServerTests : IDisposable
    {
        private readonly K12SocketServer _server;
        private readonly int _configuredPort;
        private readonly TcpClient _pad;
        private readonly NetworkStream _stream;
        private K12SocketSession _session;

        public CommandServerTests()
        {
            var bootstrap = BootstrapFactory.CreateBootstrap();
            Assert.True(bootstrap.Initialize());
            _server = (K12SocketServer)bootstrap.AppServers.Single(p => p.Name == "mySocketServer");
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // The config section is read once per process, so the port is put back in Dispose.
            _configuredPort = _server.Config.Port;
            _server.Config.Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var connected = new ManualResetEventSlim();
            _server.NewSessionConnected += session => { _session = session; connected.Set(); };
            Assert.Equal(StartResult.Success, bootstrap.Start());

            _pad = new TcpClient { NoDelay = true, ReceiveTimeout = 5000 };
            _pad.Connect(IPAddress.Loopback, _server.Config.Port);
            _stream = _pad.GetStream();
            Assert.True(connected.Wait(5000));
        }

        public void Dispose()
        {
            _pad.Close();
            _server.Stop();
            _server.Config.Port = _configuredPort;
        }

        private void Send(byte[] data)
        {
            _stream.Write(data, 0, data.Length);
            _stream.Flush();
        }

        private byte[] ReadBytes(int count)
        {
            var data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = _stream.Read(data, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
            }
            return data;
        }

        /// <summary>
        /// One reply in the layout K12ReceiveFilter reads: key and UTF-8 body.
        /// </summary>
        private Tuple<string, string> ReadReply()
        {
            var header = ReadBytes(14);
            var body = ReadBytes(BitConverter.ToInt32(header, 2));
            return Tuple.Create(Encoding.UTF8.GetString(header, 0, 2), Encoding.UTF8.GetString(body));
        }

        [Fact]
        public void HeartbeatIsAnsweredAndStampsTheSession()
        {
            var before = DateTime.Now;
            Send(PackageHelper.MessageToBytes("", "02"));

            Assert.Equal(Tuple.Create("02", ""), ReadReply());
            Assert.InRange(_session.HeartBeatTime, before, DateTime.Now);
        }

        [Fact]
        public void ABodySplitOverTwoReadsAndTwoRequestsInOneReadReachTheirCommands()
        {
            var flags = new List<string>();
            Action<TimerControlInfo> seen = info => flags.Add(info.Flag);
            EventBusManager.Instance.Subscribe(seen);
            try
            {
                var first = PackageHelper.MessageToBytes("{\"Flag\":\"Start\"}", K12CommandName.TIMER_CONTROL);
                var second = PackageHelper.MessageToBytes("{\"Flag\":\"Pause\"}", K12CommandName.TIMER_CONTROL);

                // The first write ends inside the first body; the second holds its rest and all of
                // the next request. A heartbeat after them shows when both have been handled.
                Send(first.Take(20).ToArray());
                Thread.Sleep(300);
                Send(first.Skip(20).Concat(second).Concat(PackageHelper.MessageToBytes("", "02")).ToArray());

                Assert.Equal(Tuple.Create("02", ""), ReadReply());
                Assert.Equal(new[] { "Start", "Pause" }, flags);
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe(new ActionDelegatedEventHandler<TimerControlInfo>(seen));
            }
        }

        [Fact]
        public void AnUnknownKeyDoesNotBreakTheConnection()
        {
            Send(PackageHelper.MessageToBytes("{\"cmd\":1}", "zz").Concat(PackageHelper.MessageToBytes("", "02")).ToArray());

            Assert.Equal(Tuple.Create("02", ""), ReadReply());
            Assert.True(_session.Connected);
        }

        [Fact]
        public void ACommandOfASessionThatHasNotLoggedInIsCancelled()
        {
            Send(PackageHelper.MessageToBytes("", "07"));
            Assert.Equal("Not Login", Encoding.UTF8.GetString(ReadBytes(9)));

            // What a successful login sets on the session.
            _session.IsLoggedIn = true;
            Send(PackageHelper.MessageToBytes("", "07"));
            var reply = ReadReply();
            Assert.Equal("07", reply.Item1);
            Assert.Contains("\"Prot\":8899", reply.Item2);
        }
    }
}
