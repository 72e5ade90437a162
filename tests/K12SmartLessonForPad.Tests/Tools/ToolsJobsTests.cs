using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.UserControls;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Tests.Server;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Tools
{
    /// <summary>
    /// The classroom tools through the command server started as MainForm starts it and
    /// a ToolsPagesManager created and subscribed as MainForm does, with a form running on a UI
    /// thread as the main context. A pad is marked logged in the way LoginCommandHandler's callback
    /// marks it (the tests' domain has no store).
    /// </summary>
    public class ToolsJobsTests : BoardServer
    {
        private readonly ToolsPagesManager _manager;
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly ManualResetEventSlim _teacherGone = new ManualResetEventSlim();

        public ToolsJobsTests()
        {
            _manager = Manager(() => new ToolsPagesManager());
            Subscribe((IEventHandler<RandomAnwserInfo>)_manager);
            Subscribe((IEventHandler<TimerControlInfo>)_manager);
            Subscribe((IEventHandler<TouchControlInfo>)_manager);
            Subscribe((IEventHandler<RushToAnswerInfo>)_manager);
            Subscribe((IEventHandler<FlashDiskInfo>)_manager);
            Subscribe((IEventHandler<FlashDiskShare>)_manager);

            _server.SessionClosed += (session, reason) =>
            {
                var teacher = session.Type == "T";
                K12SessionFactory.ClientDisconnectHandler(session, reason);
                if (teacher)
                    _teacherGone.Set();
            };
            // The teacher's kid, as the teacher's login caches it; replies to the teacher look it up.
            CacheDataFactory.TeacherKid = "t1";
        }

        public override void Dispose()
        {
            base.Dispose();
            CacheDataFactory.TeacherKid = _teacherKid;
        }

        private static JObject Reply(Pad pad, string key)
        {
            var reply = pad.ReadReply();
            Assert.Equal(key, reply.Item1);
            return JObject.Parse(reply.Item2);
        }

        [Fact]
        public void RandomPick51DrawsStopsOnThePickTellsTheTeacherAndCloses()
        {
            var roster = new[] { "s1", "s2", "s3", "s4", "s5" };
            foreach (var kid in roster)
                CacheDataFactory.StudentList.Add(new StudentInfo { Kid = kid, Name = kid, SNumber = kid.Substring(1) });
            var teacher = LoggedIn("T", "t1");

            teacher.Send("{\"Flag\":\"S\",\"Number\":2}", "51");
            var random = Shown<FrmRandomAnswer>();
            Assert.NotNull(random);
            Thread.Sleep(1000);
            teacher.Send("{\"Flag\":\"E\"}", "51");
            var kids = ((string)Reply(teacher, "51")["Kids"]).Split(',');
            Assert.Equal(2, kids.Distinct().Count());
            Assert.Subset(roster.ToHashSet(), kids.ToHashSet());
            // The picked tiles stay highlighted.
            Func<string[]> highlighted = () => OnUi(() => random.Controls.Find("panelBody", true).Single().Controls[0].Controls.OfType<Button>()
                .Where(b => b.BackColor == Color.FromArgb(98, 180, 251)).Select(b => b.AccessibleName).OrderBy(k => k).ToArray());
            Assert.Equal(kids.OrderBy(k => k), highlighted());
            Thread.Sleep(1000);
            Assert.Equal(kids.OrderBy(k => k), highlighted());

            // The same window draws again, no more than the class holds.
            teacher.Send("{\"Flag\":\"S\",\"Number\":9}", "51");
            Thread.Sleep(1000);
            teacher.Send("{\"Flag\":\"E\"}", "51");
            Assert.Equal(roster, ((string)Reply(teacher, "51")["Kids"]).Split(',').OrderBy(k => k));
            Assert.Same(random, Shown<FrmRandomAnswer>());

            teacher.Send("{\"Flag\":\"C\"}", "51");
            WaitFor(() => random.IsDisposed);

            // A body with no flag opens nothing: the listing sent after it comes back with none open.
            teacher.Send("{}", "51");
            teacher.Send("{\"Path\":\"\"}", "53");
            Reply(teacher, "53");
            Assert.False(OnUi(() => Application.OpenForms.OfType<FrmRandomAnswer>().Any(f => !f.InvokeRequired)));
        }

        [Fact]
        public void TimerOpensRunsAndIsShutWhenTheTeacherDisconnects()
        {
            var teacher = LoggedIn("T", "t1");

            teacher.Send("{\"Flag\":\"S\"}", "55");
            var timer = Shown<FrmTimerControl>();
            Assert.NotNull(timer);
            Thread.Sleep(1500);
            _main.Invoke(new Action(() => Assert.True(timer.Seconds >= 1)));

            teacher.Client.Close();

            // The teacher's disconnect handling ends here, before the next test's pads log in: its
            // last step takes every logged-in student off the lists.
            Assert.True(_teacherGone.Wait(10000));
            for (int i = 0; i < 100 && !timer.IsDisposed; i++)
                Thread.Sleep(100);
            Assert.True(timer.IsDisposed);
        }

        [Fact]
        public void TouchControl50MovesThePointerAndClicks()
        {
            var teacher = LoggedIn("T", "t1");
            var clicked = new ManualResetEventSlim();
            Point center = Point.Empty, start = Point.Empty;
            _main.Invoke(new Action(() =>
            {
                var button = new Button { Dock = DockStyle.Fill };
                button.Click += (s, e) => clicked.Set();
                _main.Controls.Add(button);
                _main.Activate();
                center = button.PointToScreen(new Point(button.Width / 2, button.Height / 2));
                start = Cursor.Position;
            }));

            teacher.Send("{\"Type\":0,\"X\":" + (center.X - start.X) + ",\"Y\":" + (center.Y - start.Y) + "}", "50");
            Point now = Point.Empty;
            for (int i = 0; i < 50 && now != center; i++)
            {
                Thread.Sleep(100);
                _main.Invoke(new Action(() => now = Cursor.Position));
            }
            Assert.Equal(center, now);
            Assert.False(clicked.IsSet);

            teacher.Send("{\"Type\":1}", "50");
            Assert.True(clicked.Wait(5000));
        }

        [Fact]
        public void RushToAnswer57CountsDownLetsThePadsRushAndShowsTheWinner()
        {
            var teacher = LoggedIn("T", "t1");
            var s1 = LoggedIn("S", "s1");
            var s2 = LoggedIn("S", "s2");
            s1.Client.ReceiveTimeout = s2.Client.ReceiveTimeout = 10000;

            teacher.Send("{\"Flag\":\"S\",\"Number\":1}", "57");
            var rush = Shown<FrmRushtoStudent>();
            Assert.NotNull(rush);
            // After the countdown the pads are told to rush.
            Assert.Equal("S", (string)Reply(s1, "57")["Flag"]);
            Assert.Equal("S", (string)Reply(s2, "57")["Flag"]);

            s2.Send("{\"Flag\":\"A\",\"Kid\":\"s2\"}", "57");
            var result = Reply(teacher, "57");
            Assert.Equal("E", (string)result["Flag"]);
            Assert.Equal("s2", (string)result["Kids"]);
            Assert.Equal("s2", (string)Reply(s1, "57")["Kids"]);

            string[] shown = null;
            _main.Invoke(new Action(() => shown = rush.Controls.Find("panelStudent", true).Single().Controls.OfType<RushStudent>().Select(r => r.StuName).ToArray()));
            Assert.Equal(new[] { "s2" }, shown);
        }

        [Fact]
        public void FlashDisk53ListsTheDiskAndRefusesAFolderOutsideIt()
        {
            var disk = Path.GetFullPath("FlashDisk");
            Directory.CreateDirectory(Path.Combine(disk, "lesson"));
            File.WriteAllText(Path.Combine(disk, "lesson", "a.txt"), "usb");
            try
            {
                var teacher = LoggedIn("T", "t1");

                teacher.Send("{\"Path\":\"\"}", "53");
                Assert.Equal(disk, (string)Reply(teacher, "53")["Files"].Single()["FullName"]);

                teacher.Send(new JObject { ["Path"] = Path.Combine(disk, "lesson") }.ToString(), "53");
                var listing = Reply(teacher, "53");
                Assert.Equal(0, (int)listing["Result"]);
                Assert.Equal(Path.Combine(disk, "lesson", "a.txt"), (string)listing["Files"].Single()["FullName"]);

                teacher.Send(new JObject { ["Path"] = Path.GetDirectoryName(disk) }.ToString(), "53");
                var refused = Reply(teacher, "53");
                Assert.Equal((int)ResultType.Fail, (int)refused["Result"]);
                Assert.Empty(refused["Files"]);
            }
            finally
            {
                Directory.Delete(disk, true);
            }
        }

        [Fact]
        public void FlashDiskShare59CopiesTheFileAndHandsItsLinkToThePads()
        {
            var disk = Path.GetFullPath("FlashDisk");
            Directory.CreateDirectory(disk);
            File.WriteAllText(Path.Combine(disk, "share59.txt"), "usb");
            var copy = Path.Combine(K12FilePathConstants.UploadFilePath, "share59.txt");
            try
            {
                var teacher = LoggedIn("T", "t1");
                var student = LoggedIn("S", "s1");

                teacher.Send(new JObject { ["FilePath"] = Path.Combine(disk, "share59.txt") }.ToString(), "59");
                var reply = Reply(teacher, "59");
                Assert.Equal(0, (int)reply["Result"]);
                Assert.EndsWith("/share59.txt", (string)reply["Url"]);
                Assert.Equal((string)reply["Url"], (string)Reply(student, "59")["Url"]);
                Assert.Equal("usb", File.ReadAllText(copy));
            }
            finally
            {
                Directory.Delete(disk, true);
                File.Delete(copy);
            }
        }

        [Fact]
        public void UsbFile58IsCopiedIntoTheUploadFolderAndItsLinkAnswered()
        {
            var source = Path.Combine(Path.GetTempPath(), "usb58.txt");
            File.WriteAllText(source, "usb");
            var copy = Path.Combine(K12FilePathConstants.UploadFilePath, "usb58.txt");
            EventBusManager.Instance.Subscribe((IEventHandler<UsbFileInfo>)CoursewarePagesManager.Instance);
            try
            {
                var teacher = LoggedIn("T", "t1");

                teacher.Send(new JObject { ["FilePath"] = source }.ToString(), "58");
                var reply = Reply(teacher, "58");
                Assert.Equal(0, (int)reply["Result"]);
                Assert.EndsWith("/t1/UploadFiles/usb58.txt", (string)reply["Url"]);
                Assert.Equal("usb", File.ReadAllText(copy));
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<UsbFileInfo>)CoursewarePagesManager.Instance);
                File.Delete(source);
                File.Delete(copy);
            }
        }

        [Fact]
        public void Recording25ShowsTheBadgeAndAnswersTheLinkOfTheVideo()
        {
            var setting = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CustomerSetting.xml");
            var savedSetting = File.Exists(setting) ? File.ReadAllText(setting) : null;
            // The encoder lies in the program folder, which is the tests' folder here (not the runner's).
            foreach (var field in new[] { "ffmpegPath", "ffmpegFilePath" })
            {
                var info = typeof(FFMpegHelper).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                info.SetValue(null, ((string)info.GetValue(null)).Replace(System.Windows.Forms.Application.StartupPath, AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')));
            }
            var recorder = Manager(() => new ScreenRecordManager());
            EventBusManager.Instance.Subscribe((IEventHandler<ScreenCaptureControlModel>)recorder);
            try
            {
                var teacher = LoggedIn("T", "t1");
                teacher.Client.ReceiveTimeout = 30000;

                teacher.Send("{\"cmd\":3}", "25");
                Assert.Equal(3, (int)Reply(teacher, "25")["cmd"]);

                teacher.Send("{\"cmd\":1,\"data\":{\"Flag\":1}}", "25");
                var tip = Shown<FrmRecordTip>();
                Assert.NotNull(tip);
                Thread.Sleep(3000);
                teacher.Send("{\"cmd\":1,\"data\":{\"Flag\":4}}", "25");

                // Under Mono the manager's check of the encoder (a process "ffmpeg" without a window
                // title) fails, since Mono gives every process the title "null": it reports error 99
                // two seconds after the start. The link comes after it.
                var reply = Reply(teacher, "25");
                if ((int)reply["cmd"] == 99)
                    reply = Reply(teacher, "25");
                Assert.Equal(2, (int)reply["cmd"]);
                // http://<this PC>:<nginx port>/<path under the nginx folder>
                var url = (string)reply["data"]["Url"];
                var path = url.Substring(url.IndexOf('/', "http://".Length));
                Assert.StartsWith("/t1/CaptureRecordFiles/", path);
                var video = Path.Combine(NginxConfig.BasicFileFolder, path.TrimStart('/'));
                Assert.True(new FileInfo(video).Length > 0);
                // The encoder stopped recording into this folder.
                Func<bool> recording = () => System.Diagnostics.Process.GetProcessesByName("ffmpeg").Any(p =>
                {
                    try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains(Path.GetFullPath(NginxConfig.BasicFileFolder)); }
                    catch (IOException) { return false; }
                });
                for (int i = 0; i < 50 && recording(); i++)
                    Thread.Sleep(100);
                Assert.False(recording());
                for (int i = 0; i < 50 && !tip.IsDisposed; i++)
                    Thread.Sleep(100);
                Assert.True(tip.IsDisposed);
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<ScreenCaptureControlModel>)recorder);
                FFMpegHelper.Instance.KillProcessFFMPEG();
                if (savedSetting == null)
                    File.Delete(setting);
                else
                    File.WriteAllText(setting, savedSetting);
                Directory.Delete(Path.Combine(NginxConfig.BasicFileFolder, "t1", "CaptureRecordFiles"), true);
            }
        }
    }
}
