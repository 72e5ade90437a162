using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.Forms.FrmPage.WritingPad;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Tests.Server;
using Xunit;

namespace K12SmartLessonForPad.Tests.WritingPad
{
    /// <summary>
    /// "65" from the teacher through the command server to MainForm's USB access-point pad manager
    /// (WritePadType 2), the pads played on the access point's link. The manager is one for the
    /// process and keeps the form it took as its context when it was first made; it is pointed at
    /// this test's UI thread (a form whose thread no longer pumps would take its Invoke for ever)
    /// and pointed back at the end.
    /// </summary>
    public class PadExhibitionTests : BoardServer
    {
        private const string Mac = "AB-00-00-00-00-65";
        private readonly WritePadType _padType = CacheDataFactory.WritePadType;
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly string _folder = NginxConfig.BasicFileFolder;

        public PadExhibitionTests()
        {
            CacheDataFactory.WritePadType = WritePadType.TelmeNia;
            CacheDataFactory.TeacherKid = "t65";
            NginxConfig.BasicFileFolder = Path.Combine(Path.GetTempPath(), "i13-" + Guid.NewGuid().ToString("N"));
        }

        public override void Dispose()
        {
            base.Dispose();
            K12TelmeNiaWritingPad.WritePadManager.Instance.DisconnectAP();
            if (Directory.Exists(NginxConfig.BasicFileFolder))
                Directory.Delete(NginxConfig.BasicFileFolder, true);
            NginxConfig.BasicFileFolder = _folder;
            CacheDataFactory.TeacherKid = _teacherKid;
            CacheDataFactory.WritePadType = _padType;
        }

        private static List<List<Point>> Strokes(WritingPadCanvasControl canvas)
        {
            var strokes = (List<List<Point>>)typeof(WritingPadCanvasControl).GetField("points", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(canvas);
            return strokes.Select(s => s.ToList()).ToList();
        }

        // The next reply on "65" (the pad's online status comes to the teacher as well).
        private static string Reply65(Pad teacher)
        {
            for (int i = 0; i < 10; i++)
            {
                var reply = teacher.ReadReply();
                if (reply.Item1 == "65")
                    return reply.Item2;
            }
            throw new Xunit.Sdk.XunitException("no \"65\" came to the teacher");
        }

        [Fact]
        public void LiveStrokesShowOnTheContainerAndAReplayEndsWith65Cmd4()
        {
            var port = PadManager();
            CacheDataFactory.StudentList.Add(new StudentInfo { Kid = "k65", Name = "Zhou", Wacom_SN = Mac });
            K12TelmeNiaWritingPadSessionFactory.AddMacAddressToRoute();
            var teacher = LoggedIn("T", "t65");
            using (var pads = new PadPeer(port))
            {
                pads.Send($"online {Mac} 14800 21000 512");

                // Live: the container shows the student's pad, its pen lines are drawn on the canvas
                // and pressure 0 ends the stroke.
                teacher.Send("{\"cmd\":1,\"data\":{\"flag\":1,\"kids\":[\"k65\"]}}", "65");
                var container = Shown<FrmWritePadContainer>();
                Assert.NotNull(container);
                var live = OnUi(() => container.Controls.OfType<WritingPadCanvasControl>().Single());
                Assert.Equal(Mac, live.Uid);
                pads.Send($"pen {Mac} 2000 3000 300", $"pen {Mac} 6000 9000 300", $"pen {Mac} 10000 15000 300", $"pen {Mac} 10000 15000 0");
                WaitFor(() => OnUi(() => Strokes(live)).Count == 2);
                var stroke = OnUi(() => Strokes(live))[0];
                Assert.Equal(3, stroke.Count);
                Assert.Equal(new Point(live.Width * 2000 / 21200, live.Height * 3000 / 29700), stroke[0], new CloseTo());
                Assert.Equal(new Point(live.Width * 10000 / 21200, live.Height * 15000 / 29700), stroke[2], new CloseTo());
                teacher.Send("{\"cmd\":1,\"data\":{\"flag\":0}}", "65");
                WaitFor(() => container.IsDisposed);

                // Replay: the recorded file is shown, played at speed 2 to its end, which is told to
                // the teacher as "65" cmd 4; a restart plays it again from the start.
                File.WriteAllText(Path.Combine(K12FilePathConstants.UploadFilePath, "track65.json"),
                    "{\"width\":21200,\"height\":29700,\"points\":[{\"color\":\"#ff0000ff\",\"p\":[" +
                    string.Join(",", Enumerable.Range(1, 40).Select(n => "{\"x\":" + n * 400 + ",\"y\":" + n * 500 + "}")) +
                    "]},{\"color\":\"#ffff0000\",\"p\":[{\"x\":1000,\"y\":28000},{\"x\":20000,\"y\":28000}]}]}");
                teacher.Send("{\"cmd\":2,\"data\":{\"isStart\":true,\"fileName\":\"track65.json\"}}", "65");
                var replay = Shown<FrmWritePadExhibition>();
                Assert.NotNull(replay);
                var canvas = OnUi(() => replay.Controls.OfType<WritingPadCanvasControl>().Single());
                teacher.Send("{\"cmd\":3,\"data\":{\"type\":3,\"speed\":2}}", "65");
                teacher.Send("{\"cmd\":3,\"data\":{\"type\":1}}", "65");
                Assert.Equal("{\"cmd\":4}", Reply65(teacher));
                Assert.Equal(new[] { 40, 2, 0 }, OnUi(() => Strokes(canvas)).Select(s => s.Count));

                teacher.Send("{\"cmd\":3,\"data\":{\"type\":4}}", "65");
                Assert.Equal("{\"cmd\":4}", Reply65(teacher));
                Assert.Equal(new[] { 40, 2, 0 }, OnUi(() => Strokes(canvas)).Select(s => s.Count));

                teacher.Send("{\"cmd\":2,\"data\":{\"isStart\":false}}", "65");
                WaitFor(() => replay.IsDisposed);
                teacher.AssertNothingElseWasSent();
            }
        }

        /// <summary>The manager made and pointed at this test's UI thread, and the pads' access point opened on a free port.</summary>
        private int PadManager()
        {
            var context = typeof(BasePageManager).GetField("_mainContext", BindingFlags.NonPublic | BindingFlags.Instance);
            var made = (TelmeNiaWritingPadManager)typeof(TelmeNiaWritingPadManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var before = made == null ? null : context.GetValue(made);
            var manager = Manager(() => TelmeNiaWritingPadManager.Instance);
            if (before != null)
                _undo.Add(() => context.SetValue(manager, before));
            var port = PadPeer.FreePort();
            PadPeer.OpenAccessPoint(port);
            return port;
        }

        [Fact]
        public void APadThatToldItsRangesIsToldOnlineAgainWhenTheRosterComes()
        {
            var port = PadManager();
            _undo.Add(() => K12TelmeNiaWritingPadSessionFactory.RemoveSession(Mac));
            CacheDataFactory.StudentList.Add(new StudentInfo { Kid = "k65", Name = "Zhou", Wacom_SN = Mac });
            K12TelmeNiaWritingPadSessionFactory.AddMacAddressToRoute();
            var teacher = LoggedIn("T", "t65");
            using (var pads = new PadPeer(port))
            {
                pads.Send($"online {Mac} 14800 21000 512");
                Assert.Equal("01", teacher.ReadReply().Item1);
                // What the roster ("03") does after routing the pads: the online ones are told again.
                K12TelmeNiaWritingPadSessionFactory.NotifyWritePadOnlineStatus();
                var reply = teacher.ReadReply();
                Assert.Equal("01", reply.Item1);
                Assert.Contains("\"kid\":\"k65\"", reply.Item2);
                Assert.Contains("\"b\":true", reply.Item2);
            }
        }

        [Fact]
        public void ASecondShowClosesTheFirstContainerAndTheCloseReachesTheSecond()
        {
            PadManager();
            var teacher = LoggedIn("T", "t65");
            teacher.Send("{\"cmd\":1,\"data\":{\"flag\":1,\"kids\":[]}}", "65");
            var first = Shown<FrmWritePadContainer>();
            Assert.NotNull(first);
            teacher.Send("{\"cmd\":1,\"data\":{\"flag\":1,\"kids\":[]}}", "65");
            WaitFor(() => first.IsDisposed);
            var second = Shown<FrmWritePadContainer>();
            Assert.NotNull(second);
            teacher.Send("{\"cmd\":1,\"data\":{\"flag\":0}}", "65");
            WaitFor(() => second.IsDisposed);
        }

        [Fact]
        public void ARestartWhileAReplayRunsPlaysEveryPointFromTheStart()
        {
            PadManager();
            var teacher = LoggedIn("T", "t65");
            File.WriteAllText(Path.Combine(K12FilePathConstants.UploadFilePath, "track65.json"),
                "{\"width\":21200,\"height\":29700,\"points\":[{\"color\":\"#ff0000ff\",\"p\":[" +
                string.Join(",", Enumerable.Range(1, 400).Select(n => "{\"x\":" + n * 50 + ",\"y\":" + n * 70 + "}")) + "]}]}");
            teacher.Send("{\"cmd\":2,\"data\":{\"isStart\":true,\"fileName\":\"track65.json\"}}", "65");
            var replay = Shown<FrmWritePadExhibition>();
            Assert.NotNull(replay);
            var canvas = OnUi(() => replay.Controls.OfType<WritingPadCanvasControl>().Single());
            teacher.Send("{\"cmd\":3,\"data\":{\"type\":1}}", "65");
            WaitFor(() => OnUi(() => Strokes(canvas))[0].Count >= 10);
            teacher.Send("{\"cmd\":3,\"data\":{\"type\":4}}", "65");
            Assert.Equal("{\"cmd\":4}", Reply65(teacher));
            Assert.Equal(new[] { 400, 0 }, OnUi(() => Strokes(canvas)).Select(s => s.Count));
            teacher.Send("{\"cmd\":2,\"data\":{\"isStart\":false}}", "65");
            WaitFor(() => replay.IsDisposed);
        }

        // Pad coordinates are scaled in float: a point may land a pixel off the integer scaling.
        private class CloseTo : IEqualityComparer<Point>
        {
            public bool Equals(Point a, Point b) => Math.Abs(a.X - b.X) <= 1 && Math.Abs(a.Y - b.Y) <= 1;
            public int GetHashCode(Point p) => 0;
        }
    }
}
