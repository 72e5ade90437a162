using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using K12CloudClassroom.StandIn;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Tests.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.Cloud
{
    /// <summary>
    /// The cloud classroom ("80") through the running command server, with a CloudManager
    /// created as MainForm creates it, WebSocketManager pointed at the cloud room stand-in on
    /// loopback, and the object-storage stand-in at the OssEndpoint setting. The other classrooms
    /// of the room are WebSocket clients of the stand-in. The attend records go to the store, which
    /// is not registered in the tests' domain: the tests see them published and no further.
    /// </summary>
    public class CloudJobsTests : PadServer
    {
        private const string Bucket = "k12-cloud-classroom";
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly string _screenStatus = CacheStatus.ScreenStatus;
        private readonly CloudRoomServer _cloud = new CloudRoomServer(0);
        private readonly ObjectStore _store;
        private readonly string _storeFolder = Path.Combine(Path.GetTempPath(), "oss" + Guid.NewGuid().ToString("N"));
        private readonly BlockingCollection<JObject> _fromPc = new BlockingCollection<JObject>();
        private readonly CloudManager _manager;
        private readonly List<Classroom> _classrooms = new List<Classroom>();
        private readonly Pad _teacher;

        public CloudJobsTests()
        {
            // The manager takes the first open form as its UI context (MainForm in the program) when it is made.
            using (var host = new System.Windows.Forms.Form())
            {
                host.Show();
                Assert.NotNull(WebSocketManager.Instance);
            }
            CacheDataFactory.TeacherKid = "cloud" + Guid.NewGuid().ToString("N");
            _cloud.MessageReceived += (room, key, text) =>
            {
                if (key == CacheCloudClassroom.CloudClassroomClassKey)
                    _fromPc.Add(JObject.Parse(text));
            };
            _cloud.Start();
            _store = new ObjectStore(new Uri(System.Configuration.ConfigurationManager.AppSettings["OssEndpoint"]).Port, _storeFolder);
            _store.Start();
            WebSocketManager.SetCloudAddress("127.0.0.1", _cloud.Port.ToString());
            _manager = new CloudManager();
            Assert.NotNull(CloudActivateManager.Instance);
            _teacher = LoggedIn("T", CacheDataFactory.TeacherKid);
        }

        public override void Dispose()
        {
            _classrooms.ForEach(p => p.Dispose());
            if (WebSocketManager.Instance.IsWebsocketConnect)
            {
                // The Closed handler clears IsMainClassroom once the socket is down.
                CacheCloudClassroom.IsMainClassroom = true;
                WebSocketManager.Instance.Disconnect(true, true);
                for (int i = 0; i < 50 && CacheCloudClassroom.IsMainClassroom; i++)
                    Thread.Sleep(100);
            }
            foreach (var handler in typeof(CloudManager).GetInterfaces())
                typeof(EventBusManager).GetMethod("Unsubscribe").MakeGenericMethod(handler.GetGenericArguments()).Invoke(EventBusManager.Instance, new object[] { _manager });
            CacheCloudClassroom.IsConnectCloud = CacheCloudClassroom.IsAttendClass = CacheCloudClassroom.IsMainClassroom = false;
            CacheCloudClassroom.CurrentRoomId = null;
            CacheDataFactory.RoomInfoList.Clear();
            CacheDataFactory.OtherClassStudentList.Clear();
            CacheCloudSharedFile.List.Clear();
            CacheStatus.ScreenStatus = _screenStatus;
            WebSocketManager.SetCloudAddress("127.0.0.1", "5003");
            _cloud.Dispose();
            _store.Dispose();
            base.Dispose();
            Directory.Delete(Path.GetDirectoryName(K12FilePathConstants.UploadFilePath), true);
            if (Directory.Exists(_storeFolder))
                Directory.Delete(_storeFolder, true);
            CacheDataFactory.TeacherKid = _teacherKid;
        }

        /// <summary>Another classroom of the cloud lesson, logged in to the room with its info (cmd 2).</summary>
        internal class Classroom : IDisposable
        {
            private readonly WebSocket4Net.WebSocket _socket;
            private readonly BlockingCollection<JObject> _received = new BlockingCollection<JObject>();
            private readonly ManualResetEventSlim _closed = new ManualResetEventSlim();
            public readonly string Key = "r9s9" + "2";

            public Classroom(int port, string room, bool isMain, int? deviceMode = null)
            {
                var opened = new ManualResetEventSlim();
                _socket = new WebSocket4Net.WebSocket("ws://127.0.0.1:" + port + "?id=" + room);
                _socket.Opened += (s, e) => opened.Set();
                _socket.Closed += (s, e) => _closed.Set();
                _socket.MessageReceived += (s, e) => _received.Add(JObject.Parse(e.Message));
                _socket.Open();
                Assert.True(opened.Wait(5000));
                Send(2, new
                {
                    regionId = "r9", schoolId = "s9", classId = "2", schoolName = "二中", className = "初二(2)班", isMain,
                    deviceMode = deviceMode ?? (int)CacheDataFactory.Type, subject = CacheDataFactory.Subject, roomId = 12, roomName = "云教室B", teacherName = "李老师"
                });
            }

            public void Send(int cmd, object data) => _socket.Send(new JObject { ["cmd"] = cmd, ["data"] = JsonConvert.SerializeObject(data) }.ToString());

            /// <summary>The data of the next message of that cmd the room relayed to this classroom.</summary>
            public JObject Next(int cmd) => NextOf(_received, cmd);

            public void Dispose()
            {
                _socket.Close();
                _closed.Wait(5000);
            }
        }

        private static JObject NextOf(BlockingCollection<JObject> messages, int cmd)
        {
            var skipped = new List<JObject>();
            while (messages.TryTake(out var message, 5000))
                if ((int)message["cmd"] == cmd)
                    return JObject.Parse((string)message["data"]);
                else
                    skipped.Add(message);
            throw new TimeoutException("no cmd " + cmd + " after " + string.Join(", ", skipped));
        }

        private Classroom Join(bool isMain)
        {
            var classroom = new Classroom(_cloud.Port, "7", isMain);
            _classrooms.Add(classroom);
            return classroom;
        }

        /// <summary>The teacher pad's "80" request, then the data of its "80" reply of that cmd.</summary>
        private JToken Reply(int cmd)
        {
            var reply = _teacher.ReadReply();
            Assert.Equal("80", reply.Item1);
            var body = JObject.Parse(reply.Item2);
            Assert.Equal(cmd, (int)body["cmd"]);
            return body["data"];
        }

        private void Teacher(object request) => _teacher.Send(JsonConvert.SerializeObject(request), "80");

        /// <summary>The PC logs in to room 7 (cmd 1); the room has its info (cmd 2).</summary>
        private JObject LogIn(bool isMain)
        {
            Teacher(new { cmd = 1, data = new { roomId = "7", isMain } });
            return NextOf(_fromPc, 2);
        }

        [Fact]
        public void LoginJoinsTheRoomAndAnotherClassroomsArrivalReachesTheTeacher()
        {
            var info = LogIn(true);
            Assert.True((bool)info["isMain"]);

            var other = Join(false);

            var pcStatus = other.Next(3);
            Assert.True((bool)pcStatus["isConnect"] && (bool)pcStatus["isMain"]);
            var status = Reply(3);
            Assert.True((bool)status["isConnect"]);
            Assert.Equal(other.Key, (string)status["roomKey"]);
            Assert.Equal("初二(2)班", (string)status["className"]);
            WaitFor(() => CacheDataFactory.RoomInfoList.ToList().Any(p => p.key == other.Key && p.schoolName == "二中"));
        }

        [Fact]
        public void LogoutLeavesTheRoomAndTheOthersAreTold()
        {
            LogIn(true);
            var other = Join(false);
            Reply(3);

            Assert.True((bool)other.Next(3)["isConnect"]);

            Teacher(new { cmd = 2, data = new { } });

            Assert.False((bool)other.Next(3)["isConnect"]);
            Assert.False(CacheCloudClassroom.IsConnectCloud);
            _teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void AttendInASubRoomSendsItsStudentListToTheMainRoomAndLeaveIsSentToo()
        {
            var student = LoggedIn("S", "s1");
            var records = Seen<CloudRoomAttendRecord>();
            LogIn(false);
            var main = Join(true);
            Assert.True((bool)Reply(3)["isMain"]);
            // The main room's arrival is recorded for the store (none in the tests' domain).
            WaitFor(() => records.Any(p => !p.isSelf && p.classRoomName == "云教室B" && p.classRoomID == "7"));

            Teacher(new { cmd = 5, data = new { roomId = "12", isAttendClass = true } });

            var attend = main.Next(6);
            Assert.Equal(12, (int)attend["roomId"]);
            Assert.True((bool)attend["isAttendClass"]);
            var list = main.Next(5)["list"];
            Assert.Contains(list, p => (string)p["Kid"] == "s1" && (bool)p["IsLogin"]);

            Teacher(new { cmd = 5, data = new { roomId = "12", isAttendClass = false } });

            Assert.False((bool)main.Next(6)["isAttendClass"]);
            main.Dispose();
            Assert.False((bool)Reply(3)["isConnect"]);
        }

        [Fact]
        public void AnAttendGivenBeforeAnyRoomIsJoinedWaitsAndGoesOutAfterTheLogin()
        {
            var records = Seen<CloudRoomAttendRecord>();

            Teacher(new { cmd = 5, data = new { roomId = "7", isAttendClass = true } });

            _teacher.AssertNothingElseWasSent();
            Assert.False(WebSocketManager.Instance.IsWebsocketConnect);
            Assert.Empty(records);

            LogIn(true);
            var attend = NextOf(_fromPc, 6);
            Assert.Equal(7, (int)attend["roomId"]);
            Assert.True((bool)attend["isAttendClass"]);
            // Once in the room the attend is given again, and this room's own attend is recorded.
            Assert.Equal(7, (int)NextOf(_fromPc, 6)["roomId"]);
            WaitFor(() => records.Any(p => p.isSelf));
        }

        [Fact]
        public void ASubRoomsFileIsUploadedToStorageAndRelayedToTheMainRoom()
        {
            LogIn(false);
            var main = Join(true);
            Reply(3);
            var content = Encoding.UTF8.GetBytes("第一组的答案");
            File.WriteAllBytes(Path.Combine(K12FilePathConstants.UploadFilePath, "share.txt"), content);

            Teacher(new { cmd = 12, data = new { key = "k1", filename = "share.txt", from = 0 } });

            Assert.Equal("share.txt", (string)main.Next(99)["FileName"]);
            var share = main.Next(20);
            Assert.Equal("80", (string)share["Key"]);
            var message = JObject.Parse((string)share["Message"]);
            Assert.Equal(12, (int)message["cmd"]);
            Assert.Equal(1, (int)message["data"]["from"]);
            Assert.Equal(content, File.ReadAllBytes(_store.PathOf(Bucket, "share.txt")));
        }

        [Fact]
        public void AFileSharedByASubRoomIsFetchedAnnouncedAndListedToTheMainTeacher()
        {
            LogIn(true);
            var sub = Join(false);
            Reply(3);
            var content = Encoding.UTF8.GetBytes("分班的作业");
            using (var client = new WebClient { Proxy = null })
                client.UploadData(System.Configuration.ConfigurationManager.AppSettings["OssEndpoint"] + "/" + Bucket + "/sub.txt", "PUT", content);

            sub.Send(99, new { FileName = "sub.txt" });
            sub.Send(20, new { Key = "80", Message = JsonConvert.SerializeObject(new { cmd = 12, data = new { key = sub.Key, filename = "sub.txt", from = 1 } }) });

            Assert.Equal(1, (int)Reply(13)["count"]);
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(K12FilePathConstants.UploadFilePath, "sub.txt")));

            Teacher(new { cmd = 14, data = new { } });

            var shared = Assert.Single(Reply(14));
            Assert.Equal(sub.Key, (string)shared["classKey"]);
            Assert.Equal("二中 初二(2)班", (string)shared["className"]);
            Assert.EndsWith("/" + sub.Key + "/sub.txt", (string)Assert.Single(shared["urls"]));
        }

        [Fact]
        public void TheAttendInfoRequestGoesToTheStoreWhichGivesNoAnswerUnderMono()
        {
            var requests = Seen<GetCloudAttend>();

            Teacher(new { cmd = 16 });

            WaitFor(() => requests.Count == 1);
            _teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void ACommandForwardedByTheMainRoomRunsOnThisRoomsPads()
        {
            var student = LoggedIn("S", "s1");
            LogIn(false);
            var main = Join(true);
            Reply(3);

            main.Send(4, new { Key = "05", Message = "{\"Type\":\"L\"}" });

            Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), student.ReadReply());
        }
    }
}
