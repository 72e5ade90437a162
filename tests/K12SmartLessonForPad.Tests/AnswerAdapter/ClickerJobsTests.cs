using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Tests.Server;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.AnswerAdapter
{
    /// <summary>
    /// The clicker commands "60" and "61" from the teacher through the command server, with the
    /// managers MainForm subscribes and the one base-station fixture of the process (so these
    /// tests and BaseStationProtocolTests join the device the same way in any order).
    /// </summary>
    public class ClickerJobsTests : BoardServer
    {
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly AdapterDeviceManager _devices = new AdapterDeviceManager();
        private readonly Pad _teacher;

        public ClickerJobsTests()
        {
            BaseStationProtocolTests.OpenDevice();
            EventBusManager.Instance.Subscribe((IEventHandler<DistrubteQuestionResultEventData>)_devices);
            CacheDataFactory.TeacherKid = "t60";
            _teacher = LoggedIn("T", "t60");
        }

        public override void Dispose()
        {
            EventBusManager.Instance.Unsubscribe((IEventHandler<DistrubteQuestionResultEventData>)_devices);
            CacheDataFactory.TeacherKid = _teacherKid;
            base.Dispose();
        }

        private JObject Reply(string key)
        {
            var reply = _teacher.ReadReply();
            Assert.Equal(key, reply.Item1);
            return JObject.Parse(reply.Item2);
        }

        // Frames the PC handed the base station until none came for a while (a broadcast goes out
        // three times, a second apart).
        private static List<byte[]> FramesToTheBase()
        {
            var frames = new List<byte[]>();
            while (BaseStationProtocolTests.Written.TryTake(out var frame, 1500))
                frames.Add(frame);
            return frames;
        }

        [Fact]
        public void BaseInfo60AnswersStatusAndCountSetsTheUsageAndBindsAClicker()
        {
            BaseStationProtocolTests.AskBaseInfo();
            for (int i = 0; i < 100 && !K12AdapterLibrary.DataCache.DeviceInfo.IsConnect; i++)
                Thread.Sleep(50);
            _teacher.Send("{\"cmd\":1}", "60");
            var status = Reply("60");
            Assert.Equal(1, (int)status["cmd"]);
            Assert.True((bool)status["data"]["BaseStatus"]);

            var usage = CustomerSettingManager.GetUsageType();
            var type = CacheDataFactory.Type;
            var manager = (AnswerAdapterManager)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AnswerAdapterManager));
            EventBusManager.Instance.Subscribe((IEventHandler<BindAdapterModel>)manager);
            var student = new StudentInfo { Kid = "kid-601", SNumber = "000601" };
            var clicker = new StudentInfo { Kid = "kid-601", SNumber = "000601" };
            CacheDataFactory.StudentList.Add(student);
            K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Add(clicker);
            try
            {
                _teacher.Send("{\"cmd\":2,\"data\":{\"UsageType\":" + (int)PCUsageType.Class + "}}", "60");
                _teacher.Send("{\"cmd\":3}", "60");
                status = Reply("60");
                Assert.Equal(3, (int)status["cmd"]);
                Assert.Equal((int)PCUsageType.Class, (int)status["data"]["LastUsageType"]);
                Assert.Equal(PCUsageType.Class, CacheDataFactory.Type);

                _teacher.Send("{\"cmd\":4,\"data\":{\"Kid\":\"kid-601\",\"SN\":\"CLICKERCK0601\"}}", "60");
                _teacher.AssertNothingElseWasSent();
                Assert.True(student.Match(Encoding.ASCII.GetBytes("CK0601")));
                Assert.True(clicker.Match(Encoding.ASCII.GetBytes("CK0601")));
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<BindAdapterModel>)manager);
                K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Remove(clicker);
                CustomerSettingManager.SetUsageType(usage);
                CacheDataFactory.Type = type;
            }
        }

        [Fact]
        public void AWork61GoesToTheBaseIsAnswered98AndResentOnCmd1AndAnEmptyOneIsAnswered99()
        {
            _teacher.Send("{\"cmd\":0,\"data\":{\"cmd\":0,\"name\":\"Q1\",\"questions\":[]}}", "61");
            var error = Reply("61");
            Assert.Equal(99, (int)error["cmd"]);
            Assert.Equal("没有题目", (string)error["msg"]);

            _teacher.Send("{\"cmd\":0,\"data\":{\"cmd\":2,\"name\":\"W61\",\"course\":1,\"questions\":[{\"type\":0,\"bnum\":1,\"snum\":1,\"uuid\":\"q1\"}]}}", "61");
            Assert.Equal(98, (int)Reply("61")["cmd"]);
            var sent = FramesToTheBase().Where(f => f[9] == ConstantManager.CMD_ID_WKDL).ToList();
            Assert.NotEmpty(sent);
            Assert.Equal(Encoding.ASCII.GetBytes("W61"), sent[0].Skip(11).Take(3));

            _teacher.Send("{\"cmd\":1,\"data\":{}}", "61");
            var again = FramesToTheBase();
            Assert.NotEmpty(again);
            Assert.All(again, f => Assert.Equal(sent[0], f));
            _teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void AWork61WhoseItemNumberDoesNotFitAByteIsAnswered99Once()
        {
            _teacher.Send("{\"cmd\":0,\"data\":{\"cmd\":2,\"name\":\"W300\",\"course\":1,\"questions\":[{\"type\":0,\"bnum\":1,\"snum\":300,\"uuid\":\"q1\"}]}}", "61");
            Assert.Equal(99, (int)Reply("61")["cmd"]);
            _teacher.AssertNothingElseWasSent();
        }

        /// <summary>
        /// A clicker that wakes up has the work it slept through sent again, through the
        /// ToolsPagesManager that MainForm subscribes to the wake-up.
        /// </summary>
        [Fact]
        public void AWokenClickerHasTheCurrentWorkSentAgain()
        {
            Subscribe((IEventHandler<WakeupEventData>)Manager(() => new ToolsPagesManager()));
            _teacher.Send("{\"cmd\":0,\"data\":{\"cmd\":2,\"name\":\"W25\",\"course\":1,\"questions\":[{\"type\":0,\"bnum\":1,\"snum\":1,\"uuid\":\"q1\"}]}}", "61");
            Assert.Equal(98, (int)Reply("61")["cmd"]);
            Assert.Contains(FramesToTheBase(), f => f[9] == ConstantManager.CMD_ID_WKDL);

            Assert.Equal("ok", BaseStationProtocolTests.Hand("wakeup CK2501"));
            var resent = FramesToTheBase().Where(f => f[9] == ConstantManager.CMD_ID_RSCM).ToList();
            Assert.NotEmpty(resent);
            // The resend carries the work's own command and name.
            Assert.Equal(ConstantManager.CMD_ID_WKDL, resent[0][10]);
            Assert.Equal(Encoding.ASCII.GetBytes("W25"), resent[0].Skip(12).Take(3));
        }

        [Fact]
        public void ATip61Cmd2PutsTheCourseAndWorkOnTheAnswerBoardAndSendsTheBaseNothing()
        {
            var current = K12AdapterLibrary.DataCache.QuestionCache.CurrentQuestion;
            _undo.Add(() => K12AdapterLibrary.DataCache.QuestionCache.CurrentQuestion = current);
            // MainForm's AnswerQuestionManager, with the answer board open.
            var manager = Manager(() => new AnswerQuestionManager());
            _undo.Add(() => Leave(manager, 0));
            Subscribe((IEventHandler<K12SmartLessonForPad.Data.Dto.Models.QuestionModels.AnswerQuestionControlInfo>)manager);
            Subscribe((IEventHandler<TipMessageModel>)manager);
            _teacher.Send("{\"Type\":1,\"FormType\":0}", "42");
            var board = Shown<FrmStudentListAnswer>();
            Assert.NotNull(board);
            // A geography (7) work on the clickers.
            _teacher.Send("{\"cmd\":0,\"data\":{\"cmd\":2,\"name\":\"W61\",\"course\":7,\"questions\":[{\"type\":0,\"bnum\":1,\"snum\":1,\"uuid\":\"q1\"}]}}", "61");
            Assert.Equal(98, (int)Reply("61")["cmd"]);
            Assert.NotEmpty(FramesToTheBase());

            _teacher.Send("{\"cmd\":2,\"data\":{\"flag\":1}}", "61");
            WaitFor(() => OnUi(() => board.Controls.Find("headerClassNameLabel", true).Single().Text).Contains("\"地理 W61\""));
            Assert.Empty(FramesToTheBase());
            _teacher.AssertNothingElseWasSent();
        }

        /// <summary>
        /// Single questions in a row, each answered by eight signed-in clickers at once;
        /// every answer reaches the teacher once, through the answer sender's queue.
        /// </summary>
        [Fact]
        public void EightClickersAnsweringSingleQuestionsInARowAtOnceEachReachTheTeacherOnce()
        {
            Subscribe((IEventHandler<ReceiveAnswerEventData>)_devices);
            var clickers = Enumerable.Range(1, 8).Select(i => "CK25" + i.ToString("00")).ToArray();
            foreach (var clicker in clickers)
            {
                BaseStationProtocolTests.Student(clicker, "kid-" + clicker, "0025" + clicker.Substring(4), clicker);
                Assert.Equal("ok", BaseStationProtocolTests.Hand("heartbeat " + clicker));
                WaitFor(() => K12AdapterLibrary.AnswerAdapter.K12AnwerAdapterSessionFactory.GetSessions().ToArray().Any(s => s.Match(Encoding.ASCII.GetBytes(clicker))));
            }
            foreach (var answer in new[] { "B", "C" })
            {
                // The last question's broadcast has ended; this one has reached the base.
                FramesToTheBase();
                _teacher.Send("{\"cmd\":0,\"data\":{\"cmd\":0,\"name\":\"Q25\",\"course\":1,\"questions\":[{\"type\":0,\"snum\":1,\"uuid\":\"q" + answer + "\"}]}}", "61");
                Assert.NotNull(BaseStationProtocolTests.Next(BaseStationProtocolTests.Written, f => f[9] == ConstantManager.CMD_ID_EXDL));
                var lines = Task.WhenAll(clickers.Select(c => Task.Run(() => BaseStationProtocolTests.Hand("answer " + c + " " + answer)))).Result;
                Assert.All(lines, line => Assert.Equal("ok", line));
                var reached = clickers.Select(c => Reply("61")).Select(r => r["kid"] + " " + r["answer"].Single()["uuid"] + " " + r["answer"].Single()["option"]);
                Assert.Equal(clickers.Select(c => "kid-" + c + " q" + answer + " " + answer), reached.OrderBy(r => r));
            }
            _teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void AQuestion62IsShownOnThePresenterAndClosedOnCmd4()
        {
            var folder = NginxConfig.BasicFileFolder;
            NginxConfig.BasicFileFolder = Path.Combine(Path.GetTempPath(), "i13-" + Guid.NewGuid().ToString("N"));
            // MainForm's AnswerAdapterManager, made on the UI thread and pointed at this test's form.
            Subscribe((IEventHandler<AnswerAdpaterQuestionDisplayModel>)Manager(() => new AnswerAdapterManager()));
            // The page goes into the folder Assert beside the program (here the test runner), a copy of the one the build ships.
            var assert = Path.Combine(Application.StartupPath, "Assert");
            if (!Directory.Exists(assert))
            {
                _undo.Add(() => Directory.Delete(assert, true));
                Directory.CreateDirectory(assert);
                foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assert")))
                    File.Copy(file, Path.Combine(assert, Path.GetFileName(file)));
            }
            try
            {
                File.WriteAllText(Path.Combine(K12FilePathConstants.UploadFilePath, "q62.html"), "<p>1 + 1 = ?</p>");
                _teacher.Send("{\"cmd\":1,\"data\":{\"FileName\":\"q62.html\"}}", "62");
                var presenter = Shown<FrmHtmlPresenter>();
                Assert.NotNull(presenter);
                Assert.Contains("<body><p>1 + 1 = ?</p>", File.ReadAllText(Path.Combine(assert, "q62.html")));
                Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, OnUi(() => presenter.Size));
                // The loaded page (Mono's WebBrowser on the engine stand-in, MONO_BROWSER_ENGINE=webkit) is zoomed and
                // answers its zoom, then the initial one; each zoom after answers too.
                var loaded = new[] { Reply("62"), Reply("62") };
                Assert.All(loaded, r => Assert.Equal(2, (int)r["Cmd"]));
                Assert.Equal(new[] { false, true }, loaded.Select(r => (bool)r["ZoomModel"]["IsInitial"]));
                _teacher.Send("{\"cmd\":2,\"data\":{\"Scale\":2}}", "62");
                var zoomed = Reply("62")["ZoomModel"];
                Assert.Equal(2, (float)zoomed["Scale"]);
                Assert.False((bool)zoomed["IsInitial"]);
                _teacher.Send("{\"cmd\":4}", "62");
                for (int i = 0; i < 50 && !presenter.IsDisposed; i++)
                    Thread.Sleep(100);
                Assert.True(presenter.IsDisposed);
            }
            finally
            {
                Directory.Delete(NginxConfig.BasicFileFolder, true);
                NginxConfig.BasicFileFolder = folder;
            }
        }
    }
}
