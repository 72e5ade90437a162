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
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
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
using K12SmartLessonForPad.Forms.UserControls;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// The question jobs ("40", "41", "43", "48") through the running command server with a
    /// teacher pad and two student pads on loopback. The tests' domain has no store to answer a
    /// login, so each session is given what LoginCommandHandler's success callback sets on it
    /// (IsLoggedIn, Kid, Type, Name, K12SessionFactory.AddNewClient) and the roster the store would
    /// have loaded is put in CacheDataFactory.StudentList.
    /// </summary>
    public class QuestionJobsTests : BoardServer
    {
        private readonly Dictionary<string, Pad> _pads = new Dictionary<string, Pad>();
        private readonly PCUsageType _type = CacheDataFactory.Type;
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;

        public QuestionJobsTests()
        {
            CacheDataFactory.Type = PCUsageType.Teacher;
            CacheDataFactory.TeacherKid = "t1";
            CacheStatus.ScreenStatus = "L";
            foreach (var login in new[] { Tuple.Create("t1", "T"), Tuple.Create("s1", "S"), Tuple.Create("s2", "S") })
                _pads[login.Item1] = LoggedIn(login.Item2, login.Item1);
        }

        public override void Dispose()
        {
            base.Dispose();
            CacheDataFactory.Type = _type;
            CacheDataFactory.TeacherKid = _teacherKid;
            CacheStatus.ScreenStatus = string.Empty;
        }

        [Fact]
        public void DistributeQuestionGoesToAllOrTheListedKidsAndAReceiptIsPublished()
        {
            var distributed = Seen<DistributeQuestionEventModel>();
            var history = Seen<QuestionHistoryDataPackageModel>();
            var receipts = Seen<StudentReceiveQuestion>();

            _pads["t1"].Send("{\"cmd\":0,\"fileName\":\"q1.png \",\"classType\":\"1\",\"classTitle\":\"Q1\"}", "40");
            foreach (var kid in new[] { "s1", "s2" })
            {
                var reply = _pads[kid].ReadReply();
                Assert.Equal("40", reply.Item1);
                var question = JObject.Parse(reply.Item2);
                Assert.EndsWith("q1.png", question["url"].ToString());
                Assert.Equal(17, question["version"].ToString().Length);
            }
            Assert.Equal("Q1", K12SmartLessonForPad.Data.Dto.DataCache.AnswerAdapter.CacheQuestion.PadQuestionTitle);
            Assert.Single(distributed);
            WaitFor(() => history.Count == 1);
            Assert.Equal("40", history[0].CommandKey);
            _pads["t1"].AssertNothingElseWasSent();

            _pads["t1"].Send("{\"cmd\":2,\"fileName\":\"q2.png\",\"kids\":[\"s2\"]}", "40");
            Assert.Equal("40", _pads["s2"].ReadReply().Item1);
            _pads["s1"].AssertNothingElseWasSent();
            Assert.Single(history);

            _pads["s1"].Send("{\"cmd\":1,\"kid\":\"s1\"}", "40");
            _pads["s1"].AssertNothingElseWasSent();
            var receipt = Assert.Single(receipts);
            Assert.Equal(Tuple.Create(0, "s1"), Tuple.Create(receipt.Cmd, receipt.Kid));
        }

        [Fact]
        public void AHandedInAnswerReachesTheTeacherAndTheBoardsAndLocksThatPad()
        {
            var handed = Seen<StudentHandJsonInfo>();
            var submitted = Seen<StudentSubmitAnswer>();

            _pads["s1"].Send("{\"kid\":\"s1\",\"version\":\"v1\",\"zipPackageName\":\"a1.zip \",\"answer\":[]}", "41");

            Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), _pads["s1"].ReadReply());
            var toTeacher = _pads["t1"].ReadReply();
            Assert.Equal("41", toTeacher.Item1);
            var answer = JObject.Parse(toTeacher.Item2);
            Assert.Equal("s1", answer["kid"].ToString());
            Assert.EndsWith("a1.zip", answer["url"].ToString());
            Assert.Equal("s1", Assert.Single(submitted).Answer.kid);
            WaitFor(() => handed.Count == 1);
            Assert.Equal("v1", handed[0].version);
            _pads["s2"].AssertNothingElseWasSent();
        }

        [Fact]
        public void EndAnsweringCountsDownAndEndSecondZeroLocksAllPads()
        {
            var ends = Seen<EndHandQuestionInfo>();
            var history = Seen<QuestionHistoryDataPackageModel>();

            _pads["t1"].Send("{\"cmd\":0,\"EndSecond\":10,\"Id\":\"q1\"}", "43");
            foreach (var kid in new[] { "s1", "s2" })
            {
                Assert.Equal("43", _pads[kid].ReadReply().Item1);
                _pads[kid].AssertNothingElseWasSent();
            }

            _pads["t1"].Send("{\"cmd\":0,\"EndSecond\":0,\"Id\":\"q1\"}", "43");
            foreach (var kid in new[] { "s1", "s2" })
            {
                Assert.Equal("43", _pads[kid].ReadReply().Item1);
                Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), _pads[kid].ReadReply());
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

            _pads["s1"].Send("{\"cmd\":2,\"data\":{\"kid\":\"s2\",\"oNumber\":\"x\",\"zipPackageName\":\"c2.zip \"}}", "48");
            var toTeacher = _pads["t1"].ReadReply();
            Assert.Equal("48", toTeacher.Item1);
            var paper = JObject.Parse(toTeacher.Item2)["data"];
            Assert.Equal("s1", paper["oNumber"].ToString());
            Assert.EndsWith("c2.zip", paper["url"].ToString());
            WaitFor(() => { lock (completed) return completed.Count == 1; });
            Assert.Equal(Tuple.Create("s2", "s1"), Tuple.Create(completed[0].kid, completed[0].oKid));

            _pads["t1"].Send("{\"cmd\":3,\"data\":{\"flag\":2,\"id\":\"q1\"}}", "48");
            _pads["t1"].AssertNothingElseWasSent();
            var change = Assert.Single(changed);
            Assert.Equal(Tuple.Create(2, "q1"), Tuple.Create(change.flag, change.id));
        }

        /// <summary>
        /// A paper handed in as one file is kept with its question in StorageFiles when
        /// answering ends; correcting it ("48" cmd 3 flag 1) sends the student a link to that file.
        /// </summary>
        [Fact]
        public void ACorrectingPaperOfOneFileIsLinkedWhereItIsKept()
        {
            var manager = Manager(() => new StudentCorrectingManager());
            _undo.Add(() => Leave(manager, 0));
            var paper = Path.Combine(K12FilePathConstants.UploadFilePath, "a22.png");
            File.WriteAllText(paper, "22");
            _undo.Add(() => { File.Delete(paper); Directory.Delete(Path.Combine(K12FilePathConstants.UploadStorageFilePath, "q22"), true); });

            _pads["t1"].Send("{\"cmd\":0,\"classType\":\"1\"}", "40");
            Assert.Equal("40", _pads["s1"].ReadReply().Item1);
            _pads["s1"].Send("{\"kid\":\"s1\",\"version\":\"v1\",\"zipPackageName\":\"a22.png\",\"answer\":[]}", "41");
            Assert.Equal("05", _pads["s1"].ReadReply().Item1);
            Assert.Equal("41", _pads["t1"].ReadReply().Item1);
            _pads["t1"].Send("{\"cmd\":0,\"EndSecond\":0,\"Id\":\"q22\"}", "43");
            Assert.Equal("43", _pads["s1"].ReadReply().Item1);
            Assert.Equal("05", _pads["s1"].ReadReply().Item1);

            _pads["t1"].Send("{\"cmd\":3,\"data\":{\"flag\":1,\"id\":\"q22\"}}", "48");
            Tuple<string, string> reply;
            do reply = _pads["s1"].ReadReply(); while (reply.Item1 != "48");
            var link = (string)Assert.Single(JObject.Parse(reply.Item2)["data"]["address"]);
            Assert.Equal("22", File.ReadAllText(FileOf(link)));
        }

        /// <summary>
        /// A student pad that reconnects (a smart-lesson PC) while correcting runs, after answering
        /// ended, is sent its paper to correct again.
        /// </summary>
        [Fact]
        public void ACorrectingPaperIsSentAgainToAStudentWhoReconnects()
        {
            var manager = Manager(() => new StudentCorrectingManager());
            _undo.Add(() => Leave(manager, 0));
            _undo.Add(() => Directory.Delete(Path.Combine(K12FilePathConstants.UploadStorageFilePath, "q23"), true));

            _pads["t1"].Send("{\"cmd\":0,\"classType\":\"1\"}", "40");
            Assert.Equal("40", _pads["s1"].ReadReply().Item1);
            _pads["s1"].Send("{\"kid\":\"s1\",\"version\":\"v1\",\"zipPackageName\":\"a23.png\",\"answer\":[]}", "41");
            Assert.Equal("05", _pads["s1"].ReadReply().Item1);
            Assert.Equal("41", _pads["t1"].ReadReply().Item1);
            _pads["t1"].Send("{\"cmd\":0,\"EndSecond\":0,\"Id\":\"q23\"}", "43");
            Assert.Equal("43", _pads["s1"].ReadReply().Item1);
            Assert.Equal("05", _pads["s1"].ReadReply().Item1);
            _pads["t1"].Send("{\"cmd\":3,\"data\":{\"flag\":1,\"id\":\"q23\"}}", "48");
            Tuple<string, string> reply;
            do reply = _pads["s1"].ReadReply(); while (reply.Item1 != "48");

            CacheDataFactory.Type = PCUsageType.SmartLesson;
            K12SessionFactory.AddNewClient("s1", _pads["s1"].Session);
            do reply = _pads["s1"].ReadReply(); while (reply.Item1 != "48");
            Assert.Equal("s1", (string)JObject.Parse(reply.Item2)["data"]["kid"]);
        }

        /// <summary>HistoryPackageManager made and subscribed as MainForm does; its caches and re-send tasks are static, so they are ended after the test.</summary>
        private void SubscribeHistory()
        {
            var history = new HistoryPackageManager();
            Subscribe((IEventHandler<QuestionHistoryDataPackageModel>)history);
            Subscribe((IEventHandler<StudentHandJsonInfo>)history);
            Subscribe((IEventHandler<StudentReceiveQuestion>)history);
            _undo.Add(() => history.EventHandle(new DisconnectionReasonModel { Type = 0, UserType = "T" }));
        }

        /// <summary>
        /// The re-send task sends the question every 10 s to a student who was not sent it (s2,
        /// not connected when it went out) and stops once that student hands in an answer to it.
        /// </summary>
        [Fact]
        public void TheQuestionIsResentToALateStudentUntilTheyAnswerIt()
        {
            SubscribeHistory();
            K12SessionFactory.RemoveClient("s2");
            var late = _pads["s2"];
            late.Client.ReceiveTimeout = 15000;

            _pads["t1"].Send("{\"cmd\":0,\"fileName\":\"q.png\",\"classType\":\"1\"}", "40");
            var question = _pads["s1"].ReadReply();
            K12SessionFactory.AddNewClient("s2", late.Session);

            Assert.Equal(question, late.ReadReply());
            var version = JObject.Parse(question.Item2)["version"].ToString();
            late.Send("{\"kid\":\"s2\",\"version\":\"" + version + "\",\"zipPackageName\":\"\"}", "41");
            Assert.Equal("05", late.ReadReply().Item1);
            Assert.Equal("41", _pads["t1"].ReadReply().Item1);
            Thread.Sleep(10500);
            late.AssertNothingElseWasSent();
        }

        /// <summary>
        /// HistoryPackageManager (subscribed as MainForm subscribes it) keeps the question for a
        /// student who was not sent it (s2 not logged in yet): the login replay holds it until an
        /// answer of that question's version comes in; an answer to another version leaves it.
        /// </summary>
        [Fact]
        public void AQuestionIsKeptForALateStudentUntilTheyAnswerThatVersion()
        {
            SubscribeHistory();
            K12SessionFactory.RemoveClient("s2");
            var recorded = Seen<QuestionHistoryDataPackageModel>();

            _pads["t1"].Send("{\"cmd\":0,\"fileName\":\"q.png\",\"classType\":\"1\"}", "40");
            var version = JObject.Parse(_pads["s1"].ReadReply().Item2)["version"].ToString();
            WaitFor(() => recorded.Count == 1);
            _pads["s1"].Send("{\"cmd\":1,\"kid\":\"s1\"}", "40");
            _pads["s1"].AssertNothingElseWasSent();

            // s2 logs in late and answers before its replay, once to an older question.
            K12SessionFactory.AddNewClient("s2", _pads["s2"].Session);
            _pads["s2"].Send("{\"kid\":\"s2\",\"version\":\"1\",\"zipPackageName\":\"\"}", "41");
            Assert.Equal("05", _pads["s2"].ReadReply().Item1);
            Assert.Equal("41", _pads["t1"].ReadReply().Item1);
            Thread.Sleep(600);
            var replay = Assert.Single(HistoryPackageManager.GetUnsentPackage("s2"));
            Assert.Contains(version, Encoding.UTF8.GetString(replay));

            _pads["s2"].Send("{\"kid\":\"s2\",\"version\":\"" + version + "\",\"zipPackageName\":\"\"}", "41");
            Assert.Equal("05", _pads["s2"].ReadReply().Item1);
            Assert.Equal("41", _pads["t1"].ReadReply().Item1);
            Thread.Sleep(600);
            Assert.Empty(HistoryPackageManager.GetUnsentPackage("s2"));
        }

        /// <summary>
        /// The end of answering ("43") is kept for the students who have not confirmed it: each
        /// one's login replay holds it with the time left.
        /// </summary>
        [Fact]
        public void AnEndOfAnsweringIsReplayedWithTheTimeLeftToEachStudentWhoHasNotConfirmedIt()
        {
            SubscribeHistory();
            var recorded = Seen<QuestionHistoryDataPackageModel>();

            _pads["t1"].Send("{\"cmd\":0,\"EndSecond\":60,\"Id\":\"q1\"}", "43");
            foreach (var kid in new[] { "s1", "s2" })
                Assert.Equal("43", _pads[kid].ReadReply().Item1);
            WaitFor(() => recorded.Count == 1);
            Thread.Sleep(600);

            foreach (var kid in new[] { "s1", "s2" })
            {
                var replay = Encoding.UTF8.GetString(Assert.Single(HistoryPackageManager.GetUnsentPackage(kid)));
                var left = double.Parse(System.Text.RegularExpressions.Regex.Match(replay, "\"EndSecond\":([0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                Assert.InRange(left, 50, 60);
            }
        }

        /// <summary>AnswerQuestionManager made and subscribed as MainForm does.</summary>
        private AnswerQuestionManager AnswerBoards()
        {
            var manager = Manager(() => new AnswerQuestionManager());
            // Its constructor subscribes some events itself: all it handles are left at the end.
            _undo.Add(() => Leave(manager, 0));
            Subscribe((IEventHandler<StudentHandJsonInfo>)manager);
            Subscribe((IEventHandler<AnswerQuestionControlInfo>)manager);
            Subscribe((IEventHandler<MutilAswerAccuracyInfo>)manager);
            Subscribe((IEventHandler<SendMessageModel>)manager);
            return manager;
        }

        [Fact]
        public void TheAnswerBoardsOpenCountAHandInAndAllHideOnClose()
        {
            AnswerBoards();

            _pads["t1"].Send("{\"Type\":1,\"FormType\":0}", "42");
            var board = Shown<FrmStudentListAnswer>();
            Assert.NotNull(board);
            _pads["s1"].Send("{\"kid\":\"s1\",\"version\":\"v1\",\"zipPackageName\":\"\"}", "41");
            Assert.Equal("05", _pads["s1"].ReadReply().Item1);
            Assert.Equal("41", _pads["t1"].ReadReply().Item1);
            WaitFor(() => OnUi(() => board.Controls.Find("headerSubmittedNumberLabel", true).Single().Text) == "已提交人数: 1");

            _pads["t1"].Send("{\"Type\":1,\"FormType\":1}", "42");
            var summary = Shown<FrmSummaryStudentListAnswer>();
            Assert.NotNull(summary);

            _pads["t1"].Send("{\"Type\":2,\"FormType\":0}", "42");
            WaitFor(() => OnUi(() => !board.Visible && !summary.Visible));
        }

        /// <summary>Online, the answer board lists its students though they have no student number.</summary>
        [Fact]
        public void TheAnswerBoardOnlineListsStudentsWithoutANumber()
        {
            var mode = CacheStatus.CurrentNetworkMode;
            CacheStatus.CurrentNetworkMode = CacheStatus.NetworkMode.Online;
            _undo.Add(() => CacheStatus.CurrentNetworkMode = mode);
            AnswerBoards();

            _pads["t1"].Send("{\"Type\":1,\"FormType\":0}", "42");
            var board = Shown<FrmStudentListAnswer>();
            Assert.NotNull(board);
            WaitFor(() => OnUi(() => ((Control)typeof(FrmStudentListAnswer).GetField("StudentListBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(board)).Controls.OfType<Control>().Select(c => c.Text).Where(t => t == "s1" || t == "s2").Count()) == 2);
        }

        [Fact]
        public void UpTo20AccuraciesOpenTheChartWithAColouredBarEachAndFlag0ClosesIt()
        {
            AnswerBoards();

            _pads["t1"].Send("{\"Flag\":1,\"Type\":1,\"QuestionName\":\"Q\",\"questionAccuracy\":[{\"QNumber\":1,\"Accur\":0.5},{\"QNumber\":2,\"Accur\":0.75},{\"QNumber\":3,\"Accur\":1}]}", "45");
            var form = Shown<FrmMutilAnswerAccuracy>();
            Assert.NotNull(form);
            var chart = (System.Windows.Forms.DataVisualization.Charting.Chart)OnUi(() => form.Controls.Find("chartMutiQuestion", true).Single());
            Assert.Equal("Q答题正确率统计", OnUi(() => chart.Titles.Single().Text));
            Assert.Equal(new[] { "1 0.5 Red", "2 0.75 ffff9500", "3 1 ff4cd964" },
                OnUi(() => chart.Series[0].Points.Select(p => p.AxisLabel + " " + p.YValues[0].ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.Color.Name).ToArray()));

            _pads["t1"].Send("{\"Flag\":0}", "45");
            WaitFor(() => form.IsDisposed);
        }

        [Fact]
        public void MoreThan20AccuraciesOpenTheTableAndFlag0ClosesIt()
        {
            AnswerBoards();
            var accuracies = string.Join(",", Enumerable.Range(1, 21).Select(n => "{\"QNumber\":" + n + ",\"Accur\":0.5}"));

            _pads["t1"].Send("{\"Flag\":1,\"QuestionName\":\"Q\",\"questionAccuracy\":[" + accuracies + "]}", "45");
            var table = Shown<FrmMutilMoreAnswerAccuracy>();
            Assert.NotNull(table);
            Assert.Equal("50%", OnUi(() => table.Controls.Find("Head", true).Single().Parent.Controls.OfType<MutilButtonControl>()
                .Select(c => c.Controls.OfType<Label>().Select(l => l.Text)).Single(t => t.Contains("第21题")).First(t => t.EndsWith("%"))));

            _pads["t1"].Send("{\"Flag\":0}", "45");
            WaitFor(() => table.IsDisposed);
        }

        [Fact]
        public void AFileSharedWithAllPadsCarriesItsUploadUrlAndIsRecorded()
        {
            var recorded = Seen<HistoryDataPackageModel>();

            _pads["t1"].Send("{\"FileName\":\"notes.pdf\"}", "10");

            foreach (var kid in new[] { "s1", "s2" })
            {
                var reply = _pads[kid].ReadReply();
                Assert.Equal("10", reply.Item1);
                var share = JObject.Parse(reply.Item2);
                Assert.Equal("notes.pdf", share["FileName"].ToString());
                Assert.Equal(K12FilePathConstants.GetFileUrlAddress("notes.pdf", FileNames.UploadFile), share["Url"].ToString());
            }
            _pads["t1"].AssertNothingElseWasSent();
            var record = Assert.Single(recorded);
            Assert.Equal("10", record.CommandKey);
            Assert.Empty(record.FailKids);
        }

        /// <summary>
        /// "46" flag 0 opens a batch share, a student's upload ("44") is locked and handed to the
        /// store (StudentShareService, not registered in the tests' domain), any other flag stops the share
        /// and locks all pads.
        /// </summary>
        [Fact]
        public void ABatchShareTakesAStudentsUploadUntilItIsStopped()
        {
            var status = CacheStatus.CurrentStatus;
            _undo.Add(() => { CacheStatus.CurrentStatus = status; CacheDataFactory.BatchShareTimestamp = 0; });
            var uploads = Seen<StudentShareRecordInfo>();

            _pads["t1"].Send("{\"flag\":\"0\"}", "46");
            foreach (var kid in new[] { "s1", "s2" })
                Assert.Equal(Tuple.Create("46", "{\"flag\":\"0\"}"), _pads[kid].ReadReply());
            Assert.True(CacheDataFactory.BatchShareTimestamp > 0);
            Assert.True(CacheStatus.CurrentStatus.HasFlag(CacheStatus.Status.StartShare));

            _pads["s1"].Send("{\"fName\":\"p1.png \",\"kid\":\"s1\"}", "44");
            Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), _pads["s1"].ReadReply());
            WaitFor(() => uploads.Count == 1);
            Assert.Equal("s1", uploads[0].Kid);
            Assert.Equal(K12FilePathConstants.GetFileUrlAddress("p1.png", FileNames.STUSHARESFLIES), uploads[0].FullName);

            _pads["t1"].Send("{\"flag\":\"1\"}", "46");
            foreach (var kid in new[] { "s1", "s2" })
            {
                Assert.Equal("46", _pads[kid].ReadReply().Item1);
                Assert.Equal(Tuple.Create("05", "{\"Type\":\"L\"}"), _pads[kid].ReadReply());
            }
            Assert.Equal(0, CacheDataFactory.BatchShareTimestamp);
            Assert.False(CacheStatus.CurrentStatus.HasFlag(CacheStatus.Status.StartShare));
        }

        [Fact]
        public void AShareUploadWhileNoBatchShareIsOpenIsDropped()
        {
            var uploads = Seen<StudentShareRecordInfo>();

            _pads["s1"].Send("{\"fName\":\"p1.png\",\"kid\":\"s1\"}", "44");

            _pads["s1"].AssertNothingElseWasSent();
            Thread.Sleep(600);
            Assert.Empty(uploads);
        }

        /// <summary>The share history is asked of the store for this teacher and class; no store answers in the tests' domain, so no "47" comes back.</summary>
        [Fact]
        public void ShareHistoryIsAskedForTheTeachersClass()
        {
            var asked = Seen<SharedHistoryInfo>();

            _pads["t1"].Send("{}", "47");

            _pads["t1"].AssertNothingElseWasSent();
            var request = Assert.Single(asked);
            Assert.Equal(Tuple.Create("t1", CacheDataFactory.ClassId), Tuple.Create(request.TeacherId, request.ClassId));
        }
    }
}
