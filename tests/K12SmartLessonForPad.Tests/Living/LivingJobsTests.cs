using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.UserControls;
using K12SmartLessonForPad.Tests.Server;
using Microsoft.Win32;
using Xunit;

namespace K12SmartLessonForPad.Tests.Living
{
    /// <summary>
    /// The exhibition ("52") and the PC's screen broadcast to the pads ("54") through the
    /// command server, with ToolsPagesManager and LivingManager subscribed as MainForm subscribes
    /// them and a form on a UI thread as the main context. The pads and the stream stay on
    /// loopback (the tests' UDP-Exhibition-Port and Living-Stream-Address).
    /// </summary>
    public class LivingJobsTests : BoardServer
    {
        private const string MediaSdkKey = @"SOFTWARE\Intel\MediaSDK\7.0.0000.487";
        private readonly ToolsPagesManager _tools;
        private readonly LivingManager _living;
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly string _currentIp = CacheSetupData.CurrentIp;

        public LivingJobsTests()
        {
            CacheDataFactory.TeacherKid = "t1";
            CacheSetupData.CurrentIp = "127.0.0.1";
            _tools = Manager(() => new ToolsPagesManager());
            EventBusManager.Instance.Subscribe((IEventHandler<ExhibitionLiveInfo>)_tools);
            _living = Manager(() => LivingManager.Instance);
            // The encoder's folder: UDP beside the program (here the tests' folder, not the runner's).
            typeof(LivingManager).GetField("directory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UDP"));
            EventBusManager.Instance.Subscribe((IEventHandler<LivingControlModel>)_living);
            Registry.LocalMachine.DeleteSubKeyTree(MediaSdkKey, false);
        }

        public override void Dispose()
        {
            EventBusManager.Instance.Publish(new LivingControlModel { Start = false });
            EventBusManager.Instance.Unsubscribe((IEventHandler<ExhibitionLiveInfo>)_tools);
            EventBusManager.Instance.Unsubscribe((IEventHandler<LivingControlModel>)_living);
            Registry.LocalMachine.DeleteSubKeyTree(MediaSdkKey, false);
            base.Dispose();
            CacheDataFactory.TeacherKid = _teacherKid;
            CacheSetupData.CurrentIp = _currentIp;
            CacheStatus.ScreenStatus = string.Empty;
            CacheStatus.CurrentStatus = CacheStatus.Status.None;
            CacheStatus.CurrentExhibitionLivingKid = null;
        }

        private static Tuple<string, string> Reply(string key, string body) => Tuple.Create(key, body);

        [Fact]
        public void Exhibition52StartsRelaysShowsOnePadAndEnds()
        {
            var teacher = LoggedIn("T", "t1");
            var s1 = LoggedIn("S", "s1");
            var s2 = LoggedIn("S", "s2");
            teacher.Send("{\"Type\":\"L\"}", "05");
            Assert.Equal(Reply("05", "{\"Type\":\"L\"}"), s1.ReadReply());
            Assert.Equal(Reply("05", "{\"Type\":\"L\"}"), s2.ReadReply());

            teacher.Send("{\"Cmd\":1}", "52");
            Assert.Equal(Reply("52", "{\"Cmd\":1}"), s1.ReadReply());
            Assert.Equal(Reply("52", "{\"Cmd\":1}"), s2.ReadReply());

            s1.Send("{\"Cmd\":2,\"Kid\":\"s1\"}", "52");
            Assert.Equal(Reply("52", "{\"Cmd\":2,\"Kid\":\"s1\"}"), teacher.ReadReply());

            // Shown: s1 is told, every other pad stays locked.
            teacher.Send("{\"Cmd\":3,\"Flag\":1,\"Kid\":\"s1\"}", "52");
            Assert.Equal(Reply("52", "{\"Cmd\":3,\"Flag\":1,\"Kid\":\"s1\"}"), s1.ReadReply());
            Assert.Equal(Reply("05", "{\"Type\":\"L\"}"), s2.ReadReply());
            s1.AssertNothingElseWasSent();

            // No longer shown while the exhibition runs: every pad is unlocked.
            teacher.Send("{\"Cmd\":3,\"Flag\":2,\"Kid\":\"s1\"}", "52");
            Assert.Equal(Reply("52", "{\"Cmd\":3,\"Flag\":2,\"Kid\":\"s1\"}"), s1.ReadReply());
            Assert.Equal(Reply("05", "{\"Type\":\"O\"}"), s1.ReadReply());
            Assert.Equal(Reply("05", "{\"Type\":\"O\"}"), s2.ReadReply());

            // Ended: told to every pad, which are locked again.
            teacher.Send("{\"Cmd\":5}", "52");
            foreach (var pad in new[] { s1, s2 })
            {
                Assert.Equal(Reply("52", "{\"Cmd\":5}"), pad.ReadReply());
                Assert.Equal(Reply("05", "{\"Type\":\"L\"}"), pad.ReadReply());
                pad.AssertNothingElseWasSent();
            }
            teacher.AssertNothingElseWasSent();
        }

        [Fact]
        public void TheShownPadsScreenPlaysOnThePCUntilTheExhibitionEnds()
        {
            var teacher = LoggedIn("T", "t1");
            var s1 = LoggedIn("S", "s1");

            s1.Send("{\"Cmd\":4,\"Flag\":1,\"Kid\":\"s1\"}", "52");
            var living = Shown<FrmExhibitionLiving>();
            Assert.NotNull(living);
            var image = living.Controls.OfType<LivingImage>().Single();

            // The pad sends its screen as one picture a datagram.
            byte[] frame;
            using (var bitmap = new Bitmap(32, 18))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                frame = stream.ToArray();
            }
            using (var pad = new UdpClient())
            {
                for (int i = 0; i < 50 && image.Image == null; i++)
                {
                    pad.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, GlobalConfigConstant.UDPExhibitionPort));
                    Thread.Sleep(100);
                }
            }
            Assert.NotNull(image.Image);

            teacher.Send("{\"Cmd\":5}", "52");
            for (int i = 0; i < 50 && !living.IsDisposed; i++)
                Thread.Sleep(100);
            Assert.True(living.IsDisposed);
        }

        [Fact]
        public void WithoutTheMediaSdkTheScreenBroadcast54WarnsAndTellsNoPad()
        {
            var teacher = LoggedIn("T", "t1");
            var s1 = LoggedIn("S", "s1");

            teacher.Send("{\"Flag\":\"1\"}", "54");

            Assert.NotNull(Shown<FrmDependenicsWarn>());
            s1.AssertNothingElseWasSent();
            Assert.Empty(Process.GetProcessesByName("sample_encode_ts_udp"));
        }

        [Fact]
        public void TheScreenBroadcast54StreamsThePCScreenUntilStopped()
        {
            Registry.LocalMachine.CreateSubKey(MediaSdkKey).Close();
            var teacher = LoggedIn("T", "t1");
            var s1 = LoggedIn("S", "s1");
            var address = new Uri(ConfigurationManager.AppSettings["Living-Stream-Address"]);

            using (var watcher = new UdpClient(new IPEndPoint(IPAddress.Loopback, address.Port)))
            {
                watcher.Client.ReceiveTimeout = 15000;
                teacher.Send("{\"Flag\":\"1\"}", "54");
                Assert.Equal(Reply("54", "{\"Flag\":\"1\"}"), s1.ReadReply());

                // The encoder sends MPEG-TS: 188-byte packets, each starting with 0x47.
                var from = new IPEndPoint(IPAddress.Any, 0);
                var packet = watcher.Receive(ref from);
                Assert.Equal(0, packet.Length % 188);
                Assert.Equal(0x47, packet[0]);

                teacher.Send("{\"Flag\":\"2\"}", "54");
                Assert.Equal(Reply("54", "{\"Flag\":\"2\"}"), s1.ReadReply());
                for (int i = 0; i < 50 && Process.GetProcessesByName("sample_encode_ts_udp").Any(); i++)
                    Thread.Sleep(100);
                Assert.Empty(Process.GetProcessesByName("sample_encode_ts_udp"));
            }
        }
    }
}
