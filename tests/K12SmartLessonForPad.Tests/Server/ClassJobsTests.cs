using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.EventModels;
using System.Windows.Forms;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The jobs of the class through the command server started as MainForm starts it.
    /// </summary>
    public class ClassJobsTests : BoardServer
    {
        [Fact]
        public void ASecondTeacherIsTurnedAwayWith70()
        {
            var teacher = LoggedIn("T", "t1");
            var second = Connect();

            second.Send(PackageHelper.MessageToBytes("{\"Type\":\"T\",\"Kid\":\"t2\"}", "01"));

            var reply = second.ReadReply();
            Assert.Equal("70", reply.Item1);
            Assert.Contains("\"t1\"", reply.Item2);
            Assert.True(second.IsClosedByServer());
            Assert.Same(teacher.Session, K12SessionFactory.GetSession("t1"));
            teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void ADuplicateStudentKidClosesTheEarlierPad()
        {
            var earlier = LoggedIn("S", "s1");
            var later = Connect();

            later.Send(PackageHelper.MessageToBytes("{\"Type\":\"S\",\"Kid\":\"s1\"}", "01"));

            Assert.Equal("70", earlier.ReadReply().Item1);
            Assert.True(earlier.IsClosedByServer());
            // The later login goes on to the store, which has no answer here: nothing comes back.
            later.AssertNothingElseWasSent();
            Assert.Null(K12SessionFactory.GetSession("s1"));
            Assert.False(later.Session.IsLoggedIn);
        }

        [Fact]
        public void AMalformedLoginBodyIsDroppedAndTheConnectionStays()
        {
            var pad = Connect();

            pad.Send(PackageHelper.MessageToBytes("{\"Type\":\"T\",", "01"));

            pad.AssertNothingElseWasSent();
            Assert.False(pad.Session.IsLoggedIn);
        }

        [Fact]
        public void APadSilentForMoreThan36SecondsIsClosed()
        {
            var silent = LoggedIn("S", "s1");
            var beating = LoggedIn("S", "s2");
            silent.Session.HeartBeatTime = DateTime.Now.AddSeconds(-37);

            K12SessionFactory.MonitorHeartBeatTime();

            Assert.True(silent.IsClosedByServer());
            Assert.Null(K12SessionFactory.GetSession("s1"));
            beating.AssertNothingElseWasSent();
            Assert.Same(beating.Session, K12SessionFactory.GetSession("s2"));
        }

        [Fact]
        public void ARosterInTwoBlocksReplacesTheListsAndSendsTheClassIdToEverySession()
        {
            var teacher = LoggedIn("T", "t1");
            var other = Connect();
            CacheDataFactory.StudentList.Add(new StudentInfo { Kid = "old" });
            var body = Encoding.UTF8.GetBytes("{\"cmd\":1,\"data\":{\"Students\":[{\"Kid\":\"s1\",\"Name\":\"李雷\"},{\"Kid\":\"s2\",\"Name\":\"韩梅梅\"}]}}");
            var cut = 40; // inside the first name's UTF-8 bytes

            teacher.Send(Block("03", body.Take(cut).ToArray(), 2, 1).Concat(Block("03", body.Skip(cut).ToArray(), 2, 2)).ToArray());

            var classId = Tuple.Create("04", "{\"ClassId\":\"" + CacheDataFactory.ClassId + "\"}");
            Assert.Equal(classId, teacher.ReadReply());
            Assert.Equal(classId, other.ReadReply());
            Assert.Equal(new[] { "s1:李雷", "s2:韩梅梅" }, CacheDataFactory.StudentList.Select(p => p.Kid + ":" + p.Name));
            Assert.Equal(new[] { "s1", "s2" }, K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Select(p => p.Kid));
        }

        [Fact]
        public void LockReachesEveryPadAndUnlockOnlyTheOneNamed()
        {
            var teacher = LoggedIn("T", "t1");
            var first = LoggedIn("S", "s1");
            var second = LoggedIn("S", "s2");

            teacher.Send(PackageHelper.MessageToBytes("{\"Type\":\"L\"}", "05"));
            Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), first.ReadReply());
            Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), second.ReadReply());

            teacher.Send(PackageHelper.MessageToBytes("{\"Type\":\"O\",\"Kid\":\"s1\"}", "05"));
            Assert.Equal(Tuple.Create("05", "{\"Type\":\"O\"}"), first.ReadReply());
            second.AssertNothingElseWasSent();
        }

        [Fact]
        public void ClassOverIsRelayedToThePads()
        {
            var teacher = LoggedIn("T", "t1");
            var student = LoggedIn("S", "s1");
            var classOver = "{\"Type\":2,\"UserType\":\"T\",\"Extra\":1}";

            teacher.Send(PackageHelper.MessageToBytes(classOver, "70"));

            Assert.Equal(Tuple.Create("70", classOver), student.ReadReply());
            teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void TheClassListIsDisabledAndEnabled()
        {
            var teacher = LoggedIn("T", "t1");

            teacher.Send(PackageHelper.MessageToBytes("{\"ListDisabled\":true}", "72"));
            teacher.AssertNothingElseWasSent();
            Assert.True(CacheDataFactory.SingleListDisabled);

            teacher.Send(PackageHelper.MessageToBytes("{\"ListDisabled\":false}", "72"));
            teacher.AssertNothingElseWasSent();
            Assert.False(CacheDataFactory.SingleListDisabled);
        }

        [Fact]
        public void AnUnactivatedPCTurnsTheTeacherAwayWith70()
        {
            // Subscribed as MainForm subscribes it; the manager takes an open form as its context.
            // This machine holds no activation record, so no key is there and the platform is
            // never asked.
            using (var mainForm = new System.Windows.Forms.Form())
            {
                mainForm.Show();
                EventBusManager.Instance.Subscribe((IEventHandler<PadActivateModel>)ActivateManager.Instance);
            }
            try
            {
                // Wired as MainForm wires it.
                _server.SessionClosed += K12SessionFactory.ClientDisconnectHandler;
                var teacher = LoggedIn("T", "t1");
                var student = LoggedIn("S", "s1");

                teacher.Send(PackageHelper.MessageToBytes("{\"cmd\":1,\"data\":{\"Timestamp\":0}}", "71"));

                var reply = teacher.ReadReply();
                Assert.Equal("70", reply.Item1);
                Assert.Equal(4, (int)JObject.Parse(reply.Item2)["Type"]); // RequestCode.NeedActive
                Assert.True(teacher.IsClosedByServer());
                // The teacher's closed event runs beside this and may tell the students TeacherOffline
                // (1) too; raised inside Close it went first, alone, and TeacherDisconnect never came.
                Tuple<string, string> toPads;
                do toPads = student.ReadReply();
                while (toPads.Item1 != "70" || (int)JObject.Parse(toPads.Item2)["Type"] != 0); // TeacherDisconnect
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<PadActivateModel>)ActivateManager.Instance);
            }
        }

        /// <summary>LoginPageManager made as MainForm makes it and subscribed to the given events as MainForm does.</summary>
        private LoginPageManager LoginPages()
        {
            var manager = Manager(() => new LoginPageManager());
            // Its constructor subscribes some events itself: all it handles are left at the end.
            _undo.Add(() => Leave(manager, 0));
            Subscribe((IEventHandler<LoginInfo>)manager);
            Subscribe((IEventHandler<StudentLoginVisibleInfo>)manager);
            Subscribe((IEventHandler<DisconnectionReasonModel>)manager);
            return manager;
        }

        [Fact]
        public void TheLoginBoardsShowAndCHidesThemAll()
        {
            LoginPages();
            var teacher = LoggedIn("T", "t1");

            teacher.Send("{\"Flag\":\"O\"}", "06");
            var board = Shown<FrmStudentListLogin>();
            Assert.NotNull(board);
            teacher.Send("{\"Flag\":\"O\",\"LoginType\":1}", "06");
            WaitFor(() => OnUi(() => Application.OpenForms.OfType<FrmStudentListLogin>().Count(f => f.Visible && !f.InvokeRequired)) == 2);
            teacher.Send("{\"Flag\":\"O\",\"Type\":1}", "06");
            var summary = Shown<FrmSummaryStudentListLogin>();
            Assert.NotNull(summary);

            teacher.Send("{\"Flag\":\"C\"}", "06");
            WaitFor(() => OnUi(() => !Application.OpenForms.OfType<Form>().Any(f => f != _main && f.Visible && !f.InvokeRequired)));
        }

        /// <summary>
        /// A teacher's login opens the class bar (no store answers in the tests' domain, so the
        /// login goes no further); class over closes it.
        /// </summary>
        [Fact]
        public void ATeachersLoginOpensTheClassBarAndClassOverClosesIt()
        {
            LoginPages();

            Connect().Send("{\"Type\":\"T\",\"Kid\":\"t1\",\"Name\":\"Wang\"}", "01");
            var bar = Shown<FrmClassAttend>();
            Assert.NotNull(bar);

            LoggedIn("T", "t1").Send("{\"Type\":0,\"UserType\":\"T\"}", "70");
            WaitFor(() => bar.IsDisposed);
        }

        [Fact]
        public void PCInformationGivesTheAddressAndScreenSize()
        {
            var teacher = LoggedIn("T", "t1");

            teacher.Send("", "07");

            var reply = teacher.ReadReply();
            Assert.Equal("07", reply.Item1);
            var info = JObject.Parse(reply.Item2);
            Assert.Equal(CacheSetupData.CurrentIp, info["Ip"].ToString());
            Assert.Equal(Screen.PrimaryScreen.Bounds.Width + "x" + Screen.PrimaryScreen.Bounds.Height, info["SW"] + "x" + info["SH"]);
        }

        /// <summary>
        /// The teacher's new student app is kept in Config/Update.xml by the service
        /// RegisterEventBus.xml names (StudentPadVersionConfigService) and broadcast to the pads;
        /// a pad that asks later gets the same.
        /// </summary>
        [Fact]
        public void ANewStudentAppVersionIsKeptAndSentToThePads()
        {
            var updateXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Update.xml");
            var saved = File.ReadAllText(updateXml);
            var apk = Tuple.Create(CacheSetupData.AndroidApkName, CacheSetupData.AndroidSVer);
            _undo.Add(() => { File.WriteAllText(updateXml, saved); CacheSetupData.AndroidApkName = apk.Item1; CacheSetupData.AndroidSVer = apk.Item2; });
            Subscribe(new K12SmartLessonForPad.Services.Immp.StudentPadVersionConfigService());
            var teacher = LoggedIn("T", "t1");
            var pad = LoggedIn("S", "s1");

            teacher.Send("{\"ApkName\":\"pad-2.0.apk\",\"Version\":\"2.0\",\"course_id\":\"c1\",\"course_name\":\"Math\",\"ClientType\":1}", "08");

            var expected = Tuple.Create("08", "{\"ApkName\":\"pad-2.0.apk\",\"Version\":\"2.0\",\"url\":\"" +
                K12FilePathConstants.GetFileUrlAddress("pad-2.0.apk", FileNames.APK) + "\",\"course_id\":\"c1\",\"course_name\":\"Math\"}");
            Assert.Equal(expected, pad.ReadReply());
            teacher.AssertNothingElseWasSent();
            Assert.Contains("pad-2.0.apk", File.ReadAllText(updateXml));

            pad.Send("{\"ClientType\":1}", "08");
            Assert.Equal(expected, pad.ReadReply());
        }

        /// <summary>A new install keeps no version yet (Config/Update.xml is shipped empty): a pad's "08" gets empty course fields.</summary>
        [Fact]
        public void APadAskingBeforeAnyVersionIsKeptGetsEmptyCourseFields()
        {
            var updateXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Update.xml");
            var saved = File.ReadAllText(updateXml);
            _undo.Add(() => File.WriteAllText(updateXml, saved));
            File.WriteAllText(updateXml, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Update />");
            var pad = LoggedIn("S", "s1");

            pad.Send("{\"ClientType\":1}", "08");

            var reply = pad.ReadReply();
            Assert.Equal("08", reply.Item1);
            var body = JObject.Parse(reply.Item2);
            Assert.Equal("", body["course_id"].ToString());
            Assert.Equal("", body["course_name"].ToString());
        }

        /// <summary>"03" cmd 3: a "single list" batch is recorded, saved to StudentList.csv and announced.</summary>
        [Fact]
        public void ASingleListBatchIsRecordedSavedAndAnnounced()
        {
            var csv = Path.Combine(Application.StartupPath, "StudentList.csv");
            var saved = File.Exists(csv) ? File.ReadAllBytes(csv) : null;
            _undo.Add(() =>
            {
                CacheDataFactory.RecordStudentInfoContainer.Clear();
                K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Clear();
                if (saved == null) File.Delete(csv); else File.WriteAllBytes(csv, saved);
            });
            var content = Seen<SingleListContentChanged>();
            var enabled = Seen<SingleListEnabledChanged>();
            var teacher = LoggedIn("T", "t1");

            teacher.Send("{\"cmd\":3,\"data\":{\"IsInitial\":true,\"Students\":[{\"Kid\":\"s1\",\"SNumber\":\"1\",\"Name\":\"李雷\",\"SnList\":[\"A1\"]}]}}", "03");

            teacher.AssertNothingElseWasSent();
            Assert.Equal(new[] { "s1:1:李雷" }, CacheDataFactory.RecordStudentInfoContainer.Select(p => p.Kid + ":" + p.SNumber + ":" + p.Name));
            Assert.Equal(new[] { "A1,1,李雷" }, File.ReadAllLines(csv));
            Assert.Single(content);
            Assert.Single(enabled);
        }
    }
}
