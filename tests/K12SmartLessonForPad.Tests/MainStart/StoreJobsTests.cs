using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using K12CloudClassroom.StandIn;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Tests.Cloud;
using K12SmartLessonForPad.Tests.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.MainStart
{
    /// <summary>
    /// The store's part of the pads' jobs in the program started as MainStartTests starts it, once
    /// for the class (Mono crashes when a second domain of the process runs the migrations). Pads
    /// log in through the real "01"; each request is followed by a heartbeat, whose "02" comes back
    /// after the request's replies (a session's requests run one after another).
    /// </summary>
    public class StoreJobsTests : IClassFixture<MainStartTests>, IDisposable
    {
        private readonly MainStartTests _main;
        private readonly Store _store;
        private readonly List<TcpClient> _pads = new List<TcpClient>();

        /// <summary>
        /// Looks into the started program's domain.
        /// </summary>
        public class Store : MarshalByRefObject
        {
            public bool TeacherIn => K12SessionFactory.IsTeacherLogined;

            public string UploadFolder => K12FilePathConstants.UploadFilePath;

            public int DeviceMode => (int)CacheDataFactory.Type;

            public void Cloud(int port) => WebSocketManager.SetCloudAddress("127.0.0.1", port.ToString());

            public string Scalar(string sql)
            {
                using (var store = new SQLiteConnection(ConfigurationManager.ConnectionStrings["SmartLessonForPadDbContext"].ConnectionString))
                {
                    store.Open();
                    return Convert.ToString(new SQLiteCommand(sql, store).ExecuteScalar());
                }
            }
        }

        public StoreJobsTests(MainStartTests main)
        {
            _main = main;
            _store = (Store)main.Domain.CreateInstanceAndUnwrap(typeof(Store).Assembly.FullName, typeof(Store).FullName);
        }

        /// <summary>
        /// The pads leave (their sending side closed first, so the program sees them close, not
        /// fail) and the program lets the teacher go.
        /// </summary>
        public void Dispose()
        {
            Leave(_pads.ToArray());
            SQLiteConnection.ClearAllPools();
        }

        private void Leave(params TcpClient[] pads)
        {
            foreach (var pad in pads)
                pad.Client.Shutdown(SocketShutdown.Send);
            PadServer.WaitFor(() => !_store.TeacherIn);
            foreach (var pad in pads)
            {
                pad.Close();
                _pads.Remove(pad);
            }
        }

        /// <summary>The replies to a request up to the heartbeat sent after it.</summary>
        private static List<string> Ask(TcpClient pad, string key, string json)
        {
            MainStartTests.Send(pad, key, json);
            MainStartTests.Send(pad, "02", "");
            return MainStartTests.ReadReplies(pad, "02").Where(r => !r.StartsWith("02 ")).ToList();
        }

        private TcpClient LogIn(string json, string reply)
        {
            var pad = MainStartTests.Pad(_main.CommandPort);
            pad.ReceiveTimeout = 30000;
            _pads.Add(pad);
            Assert.Contains(Ask(pad, "01", json), r => r.StartsWith(reply));
            return pad;
        }

        private TcpClient Teacher(string kid, params string[] roster)
        {
            var teacher = LogIn("{\"Type\":\"T\",\"Kid\":\"" + kid + "\",\"Name\":\"Wang\",\"ClassId\":3,\"ClassName\":\"Class 8\",\"SchoolName\":\"一中\"}", "00 ");
            Ask(teacher, "03", JsonConvert.SerializeObject(new { cmd = 1, data = new { Students = roster.Select(s => new { Kid = s, Name = s }) } }));
            return teacher;
        }

        /// <summary>A student of the roster logs in and is told its group.</summary>
        private TcpClient Student(string kid, string group = "0") => LogIn("{\"Type\":\"S\",\"Kid\":\"" + kid + "\",\"Name\":\"" + kid + "\",\"ClassId\":3}", "01 {\"Result\":\"Sucess\",\"GroupNo\":\"" + group + "\"}");

        /// <summary>
        /// "46" opens a batch share, each student's "44" upload reaches the teacher and is
        /// stored under the batch; "47" answers the batch with the uploads whose files are in the
        /// teacher's upload folder, and drops one whose file is gone.
        /// </summary>
        [Fact]
        public void UploadsToABatchShareAreStoredAndTheHistoryListsThoseStillOnDisk()
        {
            var teacher = Teacher("t12", "s121", "s122");
            var students = new[] { Student("s121"), Student("s122") };
            var folder = _store.UploadFolder;
            try
            {
                Ask(teacher, "46", "{\"flag\":\"0\"}");
                Assert.All(students, s => Assert.Equal("46 {\"flag\":\"0\"}", MainStartTests.ReadReplies(s, "46").Last()));
                File.WriteAllText(Path.Combine(folder, "p1.png"), "1");
                File.WriteAllText(Path.Combine(folder, "p2.png"), "2");
                Ask(students[0], "44", "{\"fName\":\"p1.png\",\"kid\":\"s121\"}");
                Ask(students[1], "44", "{\"fName\":\"p2.png\",\"kid\":\"s122\"}");
                PadServer.WaitFor(() => _store.Scalar("SELECT count(*) FROM tbStudentShare WHERE TeacherId = 't12'") == "2");
                var batch = _store.Scalar("SELECT BatchShareTimestamp FROM tbStudentShare WHERE TeacherId = 't12' AND ClassId = 3 GROUP BY BatchShareTimestamp");

                var history = JObject.Parse(Ask(teacher, "47", "{}").Single(r => r.StartsWith("47 ")).Substring(3));
                var shared = (JObject)Assert.Single(history["Batchs"]);
                Assert.Equal(batch, (string)shared["Timestamp"]);
                Assert.Equal(new[] { "s121 p1.png", "s122 p2.png" }, shared["Records"].Select(r => r["Kid"] + " " + Path.GetFileName((string)r["FullName"])).OrderBy(r => r));
                Assert.All(shared["Records"], r => Assert.EndsWith("/t12/UploadFiles/" + Path.GetFileName((string)r["FullName"]), (string)r["FullName"]));

                File.Delete(Path.Combine(folder, "p2.png"));
                history = JObject.Parse(Ask(teacher, "47", "{}").Single(r => r.StartsWith("47 ")).Substring(3));
                Assert.Equal("s121", (string)Assert.Single(Assert.Single(history["Batchs"])["Records"])["Kid"]);
                Ask(teacher, "46", "{\"flag\":\"1\"}");
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        /// <summary>
        /// "11" cmd 1 stores a class's grouping (the teacher told once), cmd 2 reads it
        /// back; the teacher's next login asks the store for the grouping of its class, and a
        /// student's login then carries its group.
        /// </summary>
        [Fact]
        public void AGroupingIsStoredReadBackAndAskedForByTheTeachersNextLogin()
        {
            Func<string, string> grouping = group => "{\"class_id\":\"3\",\"groupNmber\":1,\"list\":[{\"group_id\":\"" + group + "\",\"group_title\":\"G\",\"itemBeans\":[{\"groupId\":\"" + group + "\",\"kid\":\"s91\",\"student_name\":\"Li\"}]}]}";
            Func<int, string, string> request = (cmd, classId) => JsonConvert.SerializeObject(new { Cmd = cmd, Kid = "t9", ClassId = classId, Type = "T", Information = cmd == 1 ? grouping(classId == "3" ? "2" : "5") : null });
            var teacher = Teacher("t9", "s91");

            Assert.Equal(new[] { "11 {\"Information\":\"" + grouping("2") + "\",\"Result\":\"Success\"}" }, Ask(teacher, "11", request(1, "3")));
            Assert.Equal(new[] { "11 " + grouping("2") }, Ask(teacher, "11", request(2, "3")));
            // Another class's grouping, now the one the program holds for this teacher.
            Ask(teacher, "11", request(1, "4"));
            Assert.Equal("3 " + grouping("2") + "|4 " + grouping("5"), _store.Scalar("SELECT group_concat(ClassId || ' ' || Information, '|') FROM (SELECT * FROM tbStudentGroup WHERE Kid = 't9' ORDER BY ClassId)"));

            Leave(teacher);
            Teacher("t9", "s91");
            Student("s91", "2");
        }

        /// <summary>
        /// In a sub-room of cloud room 7 ("80" cmd 1) the main room's arrival is stored
        /// as a visit; cmd 5 sends the attend to the main room; cmd 16 answers the visits (this
        /// room's own part stays empty: its cloud activation is refused).
        /// </summary>
        [Fact]
        public void ASubRoomStoresTheMainRoomsVisitAndAnswersTheAttendInfoWithIt()
        {
            using (var cloud = new CloudRoomServer(0))
            using (var joined = new ManualResetEventSlim())
            {
                // The main room comes once this room's login (its info, cmd 2) has reached the room.
                cloud.MessageReceived += (room, key, text) => { if ((int)JObject.Parse(text)["cmd"] == 2) joined.Set(); };
                cloud.Start();
                _store.Cloud(cloud.Port);
                var teacher = Teacher("t14");
                Ask(teacher, "80", "{\"cmd\":1,\"data\":{\"roomId\":\"7\",\"isMain\":false}}");
                Assert.True(joined.Wait(10000));
                using (var main = new CloudJobsTests.Classroom(cloud.Port, "7", true, _store.DeviceMode))
                {
                    Assert.Contains("\"roomName\":\"云教室B\"", MainStartTests.ReadReplies(teacher, "80").Last());
                    PadServer.WaitFor(() => _store.Scalar("SELECT ClassRoomID || ' ' || ClassRoomName || ' ' || SchoolName || ' ' || IsSelf FROM tbCloudAttendRoom") == "7 云教室B 二中 0");

                    Ask(teacher, "80", "{\"cmd\":5,\"data\":{\"roomId\":\"7\",\"isAttendClass\":true}}");
                    Assert.Equal(7, (int)main.Next(6)["roomId"]);

                    var info = JObject.Parse(Ask(teacher, "80", "{\"cmd\":16}").Single().Substring(3));
                    Assert.Equal(16, (int)info["cmd"]);
                    Assert.Null((string)info["data"]["roomID"]);
                    var visit = Assert.Single(info["data"]["attendClassroom"]);
                    Assert.Equal("7 云教室B 二中 " + _store.Scalar("SELECT substr(DateUpdated, 1, 19) FROM tbCloudAttendRoom"),
                        visit["roomID"] + " " + visit["roomName"] + " " + visit["schoolName"] + " " + visit["attendDateTime"]);
                    Ask(teacher, "80", "{\"cmd\":2,\"data\":{}}");
                }
            }
        }
    }
}
