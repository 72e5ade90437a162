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
    public class CommandServerTests : PadServer
    {
        private readonly Pad _pad;
        private readonly K12SocketSession _session;

        public CommandServerTests()
        {
            _pad = Connect();
            _session = _pad.Session;
        }

        [Fact]
        public void HeartbeatIsAnsweredAndStampsTheSession()
        {
            var before = DateTime.Now;
            _pad.Send(PackageHelper.MessageToBytes("", "02"));

            Assert.Equal(Tuple.Create("02", ""), _pad.ReadReply());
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
                _pad.Send(first.Take(20).ToArray());
                Thread.Sleep(300);
                _pad.Send(first.Skip(20).Concat(second).Concat(PackageHelper.MessageToBytes("", "02")).ToArray());

                Assert.Equal(Tuple.Create("02", ""), _pad.ReadReply());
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
            _pad.Send(PackageHelper.MessageToBytes("{\"cmd\":1}", "zz").Concat(PackageHelper.MessageToBytes("", "02")).ToArray());

            Assert.Equal(Tuple.Create("02", ""), _pad.ReadReply());
            Assert.True(_session.Connected);
        }

        [Fact]
        public void ACommandOfASessionThatHasNotLoggedInIsCancelled()
        {
            _pad.Send(PackageHelper.MessageToBytes("", "07"));
            Assert.Equal("Not Login", Encoding.UTF8.GetString(_pad.ReadBytes(9)));

            // What a successful login sets on the session.
            _session.IsLoggedIn = true;
            _pad.Send(PackageHelper.MessageToBytes("", "07"));
            var reply = _pad.ReadReply();
            Assert.Equal("07", reply.Item1);
            Assert.Contains("\"Prot\":8899", reply.Item2);
        }
    }
}
