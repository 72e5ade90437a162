using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels.CorrectingQuestion;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.SuperSocket;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// Issue 12's question jobs ("40", "41", "43", "48") through the running command server with a
    /// teacher pad and two student pads on loopback. Login answers DBError under Mono (the store
    /// can't run), so each session is given what LoginCommandHandler's success callback sets on it
    /// (IsLoggedIn, Kid, Type, Name, K12SessionFactory.AddNewClient) and the roster the store would
    /// have loaded is put in CacheDataFactory.StudentList.
    /// </summary>
    public class QuestionJobsTests : IDisposable
    {
        private readonly K12SocketServer _server;
        private readonly int _configuredPort;
        private readonly Dictionary<string, Pad> _pads = new Dictionary<string, Pad>();
        private readonly List<Action> _undo = new List<Action>();
        private readonly PCUsageType _type = CacheDataFactory.Type;
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;

        private class Pad
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public K12SocketSession Session;
        }

        public QuestionJobsTests()
        {
            var bootstrap = BootstrapFactory.CreateBootstrap();
            Assert.True(bootstrap.Initialize());
            _server = (K12SocketServer)bootstrap.AppServers.Single(p => p.Name == "mySocketServer");
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            _configuredPort = _server.Config.Port;
            _server.Config.Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            K12SocketSession connectedSession = null;
            var connected = new AutoResetEvent(false);
            _server.NewSessionConnected += session => { connectedSession = session; connected.Set(); };
            Assert.Equal(StartResult.Success, bootstrap.Start());

            CacheDataFactory.Type = PCUsageType.Teacher;
            CacheDataFactory.TeacherKid = "t1";
            CacheStatus.ScreenStatus = "L";
            foreach (var login in new[] { Tuple.Create("t1", "T"), Tuple.Create("s1", "S"), Tuple.Create("s2", "S") })
            {
                var pad = new Pad { Client = new TcpClient { NoDelay = true, ReceiveTimeout = 5000 } };
                pad.Client.Connect(IPAddress.Loopback, _server.Config.Port);
                pad.Stream = pad.Client.GetStream();
                Assert.True(connected.WaitOne(5000));
                pad.Session = connectedSession;
                // What LoginCommandHandler.CallBack sets after a successful login.
                pad.Session.IsLoggedIn = true;
                pad.Session.Kid = login.Item1;
                pad.Session.Type = login.Item2;
                pad.Session.Name = login.Item1;
                pad.Session.HeartBeatTime = DateTime.Now;
                K12SessionFactory.AddNewClient(login.Item1, pad.Session);
                if (login.Item2 == "S")
                    CacheDataFactory.StudentList.Add(new StudentInfo { Kid = login.Item1, Name = login.Item1 });
                _pads[login.Item1] = pad;
            }
        }

        public void Dispose()
        {
            _undo.ForEach(p => p());
            foreach (var pad in _pads)
            {
                // Off the lists before closing, so the disconnect handlers (teacher offline: kill
                // WPS, unlock all) don't run for the test's pads.
                K12SessionFactory.RemoveClient(pad.Key);
                pad.Value.Session.Type = null;
                pad.Value.Client.Close();
            }
            CacheDataFactory.StudentList.RemoveAll(p => _pads.ContainsKey(p.Kid));
            CacheDataFactory.Type = _type;
            CacheDataFactory.TeacherKid = _teacherKid;
            CacheStatus.ScreenStatus = string.Empty;
            _server.Stop();
            _server.Config.Port = _configuredPort;
        }

        /// <summary>Events of type T published on the bus while the test runs.</summary>
        private List<T> Seen<T>() where T : class, IEventData
        {
            var seen = new List<T>();
            Action<T> add = e => { lock (seen) seen.Add(e); };
            EventBusManager.Instance.Subscribe(add);
            _undo.Add(() => EventBusManager.Instance.Unsubscribe(new ActionDelegatedEventHandler<T>(add)));
            return seen;
        }

        private void Send(string kid, string key, string json)
        {
            var data = PackageHelper.MessageToBytes(json, key);
            _pads[kid].Stream.Write(data, 0, data.Length);
        }

        private byte[] ReadBytes(string kid, int count)
        {
            var data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = _pads[kid].Stream.Read(data, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
            }
            return data;
        }

        /// <summary>The next reply to that pad: key and UTF-8 body.</summary>
        private Tuple<string, string> Read(string kid)
        {
            var header = ReadBytes(kid, 14);
            var body = ReadBytes(kid, BitConverter.ToInt32(header, 2));
            return Tuple.Create(Encoding.UTF8.GetString(header, 0, 2), Encoding.UTF8.GetString(body));
        }

        /// <summary>Asserts the pad was sent nothing more: its heartbeat is the next reply.</summary>
        private void AssertNothingMore(string kid)
        {
            Send(kid, "02", "");
            Assert.Equal("02", Read(kid).Item1);
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void DistributeQuestionGoesToAllOrTheListedKidsAndAReceiptIsPublished()
        {
            var distributed = Seen<DistributeQuestionEventModel>();
            var history = Seen<QuestionHistoryDataPackageModel>();
            var receipts = Seen<StudentReceiveQuestion>();

            Send("t1", "40", "{\"cmd\":0,\"fileName\":\"q1.png \",\"classType\":\"1\",\"classTitle\":\"Q1\"}");
            foreach (var kid in new[] { "s1", "s2" })
            {
                var reply = Read(kid);
                Assert.Equal("40", reply.Item1);
                var question = JObject.Parse(reply.Item2);
                Assert.EndsWith("q1.png", question["url"].ToString());
                Assert.Equal(17, question["version"].ToString().Length);
            }
            Assert.Equal("Q1", K12SmartLessonForPad.Data.Dto.DataCache.AnswerAdapter.CacheQuestion.PadQuestionTitle);
            Assert.Single(distributed);
            WaitFor(() => history.Count == 1);
            Assert.Equal("40", history[0].CommandKey);
            AssertNothingMore("t1");

            Send("t1", "40", "{\"cmd\":2,\"fileName\":\"q2.png\",\"kids\":[\"s2\"]}");
            Assert.Equal("40", Read("s2").Item1);
            AssertNothingMore("s1");
            Assert.Single(history);

            Send("s1", "40", "{\"cmd\":1,\"kid\":\"s1\"}");
            AssertNothingMore("s1");
            var receipt = Assert.Single(receipts);
            Assert.Equal(Tuple.Create(0, "s1"), Tuple.Create(receipt.Cmd, receipt.Kid));
        }

        [Fact]
        public void AHandedInAnswerReachesTheTeacherAndTheBoardsAndLocksThatPad()
        {
            var handed = Seen<StudentHandJsonInfo>();
            var submitted = Seen<StudentSubmitAnswer>();

            Send("s1", "41", "{\"kid\":\"s1\",\"version\":\"v1\",\"zipPackageName\":\"a1.zip \",\"answer\":[]}");

            Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), Read("s1"));
            var toTeacher = Read("t1");
            Assert.Equal("41", toTeacher.Item1);
            var answer = JObject.Parse(toTeacher.Item2);
            Assert.Equal("s1", answer["kid"].ToString());
            Assert.EndsWith("a1.zip", answer["url"].ToString());
            Assert.Equal("s1", Assert.Single(submitted).Answer.kid);
            WaitFor(() => handed.Count == 1);
            Assert.Equal("v1", handed[0].version);
            AssertNothingMore("s2");
        }

        [Fact]
        public void EndAnsweringCountsDownAndEndSecondZeroLocksAllPads()
        {
            var ends = Seen<EndHandQuestionInfo>();
            var history = Seen<QuestionHistoryDataPackageModel>();

            Send("t1", "43", "{\"cmd\":0,\"EndSecond\":10,\"Id\":\"q1\"}");
            foreach (var kid in new[] { "s1", "s2" })
            {
                Assert.Equal("43", Read(kid).Item1);
                AssertNothingMore(kid);
            }

            Send("t1", "43", "{\"cmd\":0,\"EndSecond\":0,\"Id\":\"q1\"}");
            foreach (var kid in new[] { "s1", "s2" })
            {
                Assert.Equal("43", Read(kid).Item1);
                Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), Read(kid));
            }
            Assert.Equal(new[] { "10:q1", "0:q1" }, ends.Select(p => p.EndSecond + ":" + p.ID));
            WaitFor(() => history.Count == 2);
            Assert.Equal(new[] { "43", "43" }, history.Select(p => p.CommandKey));
        }

        [Fact]
        public void CorrectingRecordsAPaperAndChangesTheCorrectingType()
        {
            var completed = Seen<StudentSorrectingCompletedModel>();
            var changed = Seen<CorrectingTypeChangedEventModel>();

            Send("s1", "48", "{\"cmd\":2,\"data\":{\"kid\":\"s2\",\"oNumber\":\"x\",\"zipPackageName\":\"c2.zip \"}}");
            var toTeacher = Read("t1");
            Assert.Equal("48", toTeacher.Item1);
            var paper = JObject.Parse(toTeacher.Item2)["data"];
            Assert.Equal("s1", paper["oNumber"].ToString());
            Assert.EndsWith("c2.zip", paper["url"].ToString());
            WaitFor(() => completed.Count == 1);
            Assert.Equal(Tuple.Create("s2", "s1"), Tuple.Create(completed[0].kid, completed[0].oKid));

            Send("t1", "48", "{\"cmd\":3,\"data\":{\"flag\":2,\"id\":\"q1\"}}");
            AssertNothingMore("t1");
            var change = Assert.Single(changed);
            Assert.Equal(Tuple.Create(2, "q1"), Tuple.Create(change.flag, change.id));
        }
        /// <summary>
        /// HistoryPackageManager (subscribed as MainForm subscribes it) keeps the question for a
        /// student who was not sent it (s2 not logged in yet): the login replay holds it until an
        /// answer of that question's version comes in; an answer to another version leaves it.
        /// </summary>
        [Fact]
        public void AQuestionIsKeptForALateStudentUntilTheyAnswerThatVersion()
        {
            var history = new HistoryPackageManager();
            EventBusManager.Instance.Subscribe((IEventHandler<QuestionHistoryDataPackageModel>)history);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentHandJsonInfo>)history);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentReceiveQuestion>)history);
            _undo.Add(() =>
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<QuestionHistoryDataPackageModel>)history);
                EventBusManager.Instance.Unsubscribe((IEventHandler<StudentHandJsonInfo>)history);
                EventBusManager.Instance.Unsubscribe((IEventHandler<StudentReceiveQuestion>)history);
                history.EventHandle(new DisconnectionReasonModel { Type = 0, UserType = "T" });
            });
            K12SessionFactory.RemoveClient("s2");
            var recorded = Seen<QuestionHistoryDataPackageModel>();

            Send("t1", "40", "{\"cmd\":0,\"fileName\":\"q.png\",\"classType\":\"1\"}");
            var version = JObject.Parse(Read("s1").Item2)["version"].ToString();
            WaitFor(() => recorded.Count == 1);
            Send("s1", "40", "{\"cmd\":1,\"kid\":\"s1\"}");
            AssertNothingMore("s1");

            // s2 logs in late and answers before its replay, once to an older question.
            K12SessionFactory.AddNewClient("s2", _pads["s2"].Session);
            Send("s2", "41", "{\"kid\":\"s2\",\"version\":\"1\",\"zipPackageName\":\"\"}");
            Assert.Equal("05", Read("s2").Item1);
            Assert.Equal("41", Read("t1").Item1);
            Thread.Sleep(600);
            var replay = Assert.Single(HistoryPackageManager.GetUnsentPackage("s2"));
            Assert.Contains(version, Encoding.UTF8.GetString(replay));

            Send("s2", "41", "{\"kid\":\"s2\",\"version\":\"" + version + "\",\"zipPackageName\":\"\"}");
            Assert.Equal("05", Read("s2").Item1);
            Assert.Equal("41", Read("t1").Item1);
            Thread.Sleep(600);
            Assert.Empty(HistoryPackageManager.GetUnsentPackage("s2"));
        }
    }
}
