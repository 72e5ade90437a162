using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms;
using Newtonsoft.Json;
using Xunit;

namespace K12SmartLessonForPad.Tests.Store
{
    /// <summary>
    /// The 002 services on the store that the program's start migrates, each reached through the bus
    /// that the program registers from RegisterEventBus.xml, as the handlers publish the events.
    /// Runs in a domain of its own with the program's config and a database in a temporary folder; each test
    /// names a teacher of its own.
    /// </summary>
    public class StoreTests : IClassFixture<StoreTests.Started>
    {
        private readonly Program _program;

        public class Program : MarshalByRefObject
        {
            private EventBusManager _bus;

            public void Start(string dataDirectory)
            {
                AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
                StartDBMigration();
                _bus = EventBusManager.RegisterInstanceForXml();
            }

            public void StartDBMigration()
            {
                typeof(MainForm).Assembly.GetType("K12SmartLessonForPad.Forms.Program").GetMethod("StartDBMigration", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }

            // The event crosses the domain's border as JSON.
            public string Publish(string type, string evt)
            {
                var method = typeof(Program).GetMethod(nameof(PublishAs), BindingFlags.NonPublic | BindingFlags.Instance);
                return (string)method.MakeGenericMethod(Type.GetType(type)).Invoke(this, new object[] { evt });
            }

            private string PublishAs<T>(string evt) where T : IEventData
            {
                var answer = default(T);
                _bus.Publish(JsonConvert.DeserializeObject<T>(evt), (e, ok, ex) => answer = e);
                return JsonConvert.SerializeObject(answer);
            }

            public void Roster(params string[] kids)
            {
                CacheDataFactory.StudentList = kids.Select(kid => new StudentInfo { Kid = kid }).ToList();
            }

            public void SetBatch(long timestamp) => CacheDataFactory.BatchShareTimestamp = timestamp;

            public string[] Rows(string sql)
            {
                using (var connection = new SQLiteConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SmartLessonForPadDbContext"].ConnectionString))
                {
                    connection.Open();
                    using (var reader = new SQLiteCommand(sql, connection).ExecuteReader())
                    {
                        var rows = new List<string>();
                        while (reader.Read())
                            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader[i]))));
                        return rows.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// The program's domain, started once: Mono crashes when a second domain runs the migrations.
        /// </summary>
        public class Started : IDisposable
        {
            private readonly string _dir = Path.Combine(Path.GetTempPath(), "k12store-" + Guid.NewGuid().ToString("N")) + "/";
            private readonly AppDomain _domain;
            public readonly Program Program;

            public Started()
            {
                // The store's folder: StartDBMigration makes "db" beside the program, the test's store lies in a folder of its own.
                Directory.CreateDirectory(Path.Combine(_dir, "db"));
                var bin = AppDomain.CurrentDomain.BaseDirectory;
                var setup = new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = Path.Combine(bin, "K12SmartLessonForPad.Forms.exe.config") };
                _domain = AppDomain.CreateDomain("store", null, setup);
                Program = (Program)_domain.CreateInstanceAndUnwrap(typeof(Program).Assembly.FullName, typeof(Program).FullName);
                Program.Start(_dir);
            }

            public void Dispose()
            {
                AppDomain.Unload(_domain);
                Directory.Delete(_dir, true);
            }
        }

        public StoreTests(Started started)
        {
            _program = started.Program;
        }

        private T Publish<T>(T evt) where T : IEventData
        {
            return JsonConvert.DeserializeObject<T>(_program.Publish(typeof(T).AssemblyQualifiedName, JsonConvert.SerializeObject(evt)));
        }

        [Fact]
        public void TheStartMigratesANewStoreAndKeepsItsRowsOnTheNextStart()
        {
            Assert.Equal(new[] { "TbCloudConfiguration", "TbWhitelist", "VersionInfo", "tbCloudAttendRoom", "tbCourseWareResource", "tbStudent", "tbStudentGroup", "tbStudentPadVersion", "tbStudentShare", "tbTeacher", "tbUpdate" },
                _program.Rows("SELECT name FROM sqlite_master WHERE type = 'table' AND name <> 'sqlite_sequence' ORDER BY name"));
            Assert.Contains("IsDir", _program.Rows("SELECT name FROM pragma_table_info('tbCourseWareResource')"));
            Assert.Contains("ClassId", _program.Rows("SELECT name FROM pragma_table_info('tbStudentGroup')"));
            Assert.Equal(8, _program.Rows("SELECT Version FROM VersionInfo").Length);

            _program.Rows("INSERT INTO tbUpdate (Version, Url, UpdateTime) VALUES ('1.0', 'u', '2020-01-01')");
            _program.StartDBMigration();
            Assert.Equal(new[] { "1.0" }, _program.Rows("SELECT Version FROM tbUpdate"));
        }

        [Fact]
        public void ATeacherIsStoredOnceAndOnlyAStudentOfTheRosterIsStoredUnderThatTeacher()
        {
            Assert.Equal(ResultType.Success, Publish(new LoginInfo { Type = "T", Kid = "T1", Name = "Wang", ClassId = 3, ClassName = "Class 3" }).Result);
            Assert.Equal(ResultType.Success, Publish(new LoginInfo { Type = "T", Kid = "T1", Name = "Wang", ClassId = 3, ClassName = "Class 3" }).Result);
            Assert.Equal(new[] { "T1|Wang|3|Class 3" }, _program.Rows("SELECT Kid, TeacherName, ClassId, ClassName FROM tbTeacher WHERE Kid = 'T1'"));

            _program.Roster("S1");
            Assert.Equal(ResultType.Fail, Publish(new LoginInfo { Type = "S", Kid = "S2", Name = "Zhao", ClassId = 3 }).Result);
            Assert.Equal(ResultType.Success, Publish(new LoginInfo { Type = "S", Kid = "S1", Name = "Li", ClassId = 3 }).Result);
            // A second sign-in with no name keeps the stored one.
            Assert.Equal(ResultType.Success, Publish(new LoginInfo { Type = "S", Kid = "S1", Name = "", ClassId = 3 }).Result);
            Assert.Equal(new[] { "S1|Li|T1|3" }, _program.Rows("SELECT StudentKid, StudentName, TeacherKid, ClassId FROM tbStudent WHERE StudentKid IN ('S1', 'S2')"));
        }

        [Fact]
        public void AGroupIsStoredWithCmd1AndReadWithCmd2ForItsTeacherAndClass()
        {
            Assert.Equal(ResultType.NoDate, Publish(new StudentGroupInfo { Cmd = 2, Kid = "T2", ClassId = "3" }).Result);
            Assert.Equal(ResultType.Success, Publish(new StudentGroupInfo { Cmd = 1, Kid = "T2", ClassId = "3", Information = "[[\"S1\",\"S2\"]]" }).Result);
            Assert.Equal(ResultType.Success, Publish(new StudentGroupInfo { Cmd = 1, Kid = "T2", ClassId = "3", Information = "[[\"S1\"],[\"S2\"]]" }).Result);

            var read = Publish(new StudentGroupInfo { Cmd = 2, Kid = "T2", ClassId = "3" });
            Assert.Equal(ResultType.Success, read.Result);
            Assert.Equal("[[\"S1\"],[\"S2\"]]", read.Information);
            Assert.Equal(ResultType.NoDate, Publish(new StudentGroupInfo { Cmd = 2, Kid = "T2", ClassId = "4" }).Result);
        }

        [Fact]
        public void SharesComeBackGroupedByBatchNewestFirstAndTheCleanUpDropsThoseAWeekOld()
        {
            Publish(new LoginInfo { Type = "T", Kid = "T3", Name = "Sun", ClassId = 3 });
            _program.SetBatch(1600000000000);
            Publish(new StudentShareRecordInfo { Kid = "S1", FullName = "a.png" });
            Publish(new StudentShareRecordInfo { Kid = "S2", FullName = "b.png" });
            _program.SetBatch(1600000600000);
            Publish(new StudentShareRecordInfo { Kid = "S1", FullName = "c.png" });

            var history = Publish(new SharedHistoryInfo { TeacherId = "T3", ClassId = 3, Batchs = new List<BatchShareRecord>() });
            Assert.Equal(ResultType.Success, history.Result);
            Assert.Equal(new long[] { 1600000600000, 1600000000000 }, history.Batchs.Select(b => b.Timestamp));
            Assert.Equal(new[] { "a.png", "b.png" }, history.Batchs[1].Records.Select(r => r.FullName).OrderBy(n => n));

            _program.Rows("UPDATE tbStudentShare SET DateUpdated = '" + DateTime.Now.Date.AddDays(-7).ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE FullName = 'a.png'");
            Publish(new ClearExpiredFile());
            Assert.Equal(new[] { "b.png", "c.png" }, _program.Rows("SELECT FullName FROM tbStudentShare ORDER BY FullName"));
        }

        [Fact]
        public void ACloudRoomVisitIsKeptOncePerRoomAndTheOwnSpaceOnce()
        {
            // The own space without a room name fails NOT NULL; the visits after it are stored still.
            Publish(new CloudRoomAttendRecord { classRoomID = "Me0", schoolName = "School", isSelf = true });
            Publish(new CloudRoomAttendRecord { classRoomID = "R1", classRoomName = "Room", schoolName = "School" });
            Publish(new CloudRoomAttendRecord { classRoomID = "R1", classRoomName = "Room 1", schoolName = "School" });
            Publish(new CloudRoomAttendRecord { classRoomID = "Me", classRoomName = "Mine", schoolName = "School", isSelf = true });
            Publish(new CloudRoomAttendRecord { classRoomID = "Me2", classRoomName = "Mine", schoolName = "School", isSelf = true });

            var attend = Publish(new GetCloudAttend());
            Assert.Equal(new[] { "False R1 Room 1", "True Me2 Mine" }, attend.List.Select(r => r.isSelf + " " + r.classRoomID + " " + r.classRoomName).OrderBy(r => r));
        }
    }
}
