using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel;
using K12SmartLessonForPad.Forms.Models.MultiScreen;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Tests.Server;
using K12SmartLessonForPad.Utility.NetWork;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.MultiScreen
{
    /// <summary>
    /// Multi-screen group teaching: the teacher's pad ("83"), the aid application ("aa")
    /// and the group PCs' screenshots ("ab") through the command server, with MultiScreenManager
    /// and LivingManager as MainForm creates them and the aid application's path read from the
    /// registry as MainForm reads it (its stand-in MultiScreenAid.exe beside the tests). The group
    /// PCs and the aid application are marked logged in as pads are (no store answers a login in
    /// the tests' domain).
    /// </summary>
    public class MultiScreenJobsTests : BoardServer
    {
        private const string AidProcess = "MultiScreenAid";
        private readonly string _teacherKid = CacheDataFactory.TeacherKid;
        private readonly string _currentIp = CacheSetupData.CurrentIp;
        private readonly string _aidPath;
        private readonly object _registeredPath;
        private readonly Pad _teacher, _student, _aid, _pc;

        public MultiScreenJobsTests()
        {
            CacheDataFactory.TeacherKid = "t1";
            CacheSetupData.CurrentIp = "127.0.0.1";
            _aidPath = Manager(() => MultiScreenManager.Instance).MultiScreenAidApplicationPath;
            Manager(() => LivingManager.Instance);
            var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\K12");
            _registeredPath = key.GetValue("GroupTeachingPath");
            key.SetValue("GroupTeachingPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AidProcess + ".exe"));
            typeof(MainForm).GetMethod("ReadMultiScreenAidPath", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(FormatterServices.GetUninitializedObject(typeof(MainForm)), null);

            _teacher = LoggedIn("T", "t1");
            _student = LoggedIn("S", "s1");
            _aid = LoggedIn("A", K12ApplicationSessionConstants.APPNAME_MUTLISCREEN);
            _pc = LoggedIn("P", "pc1", "1");
            // A group PC that logs in starts its screenshots and is announced to the aid app and the teacher.
            Assert.Equal(Reply("ab", 1, "{\"IsStart\":true}"), Read(_pc));
            Assert.Equal(Reply("aa", 1, "{\"Id\":\"pc1\",\"Name\":\"第1组\",\"IsLogin\":true}"), Read(_aid));
            Assert.Equal(Reply("83", 2, "{\"Id\":\"1\",\"Name\":\"第1组\",\"IsLogin\":true}"), Read(_teacher));
        }

        public override void Dispose()
        {
            EventBusManager.Instance.Publish(new MultiScreenLivingStatusControlModel { StartStatus = false });
            EventBusManager.Instance.Publish(new MultiScreenControlModel { Type = 0 });
            var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\K12");
            if (_registeredPath == null)
                key.DeleteValue("GroupTeachingPath", false);
            else
                key.SetValue("GroupTeachingPath", _registeredPath);
            MultiScreenManager.Instance.MultiScreenAidApplicationPath = _aidPath;
            base.Dispose();
            CacheDataFactory.TeacherKid = _teacherKid;
            CacheSetupData.CurrentIp = _currentIp;
        }

        private static string Reply(string key, int cmd, string data) => key + " " + cmd + " " + JToken.Parse(data).ToString(Newtonsoft.Json.Formatting.None);

        private static string Read(Pad pad)
        {
            var reply = pad.ReadReply();
            var body = JObject.Parse(reply.Item2);
            return reply.Item1 + " " + body["cmd"] + " " + body["data"].ToString(Newtonsoft.Json.Formatting.None);
        }

        private static bool AidAppRuns(bool runs)
        {
            for (int i = 0; i < 50 && Process.GetProcessesByName(AidProcess).Any() != runs; i++)
                Thread.Sleep(100);
            return Process.GetProcessesByName(AidProcess).Any() == runs;
        }

        [Fact]
        public void ThePad83StartsTheAidAppSendsTheSubjectListsTheGroupPCsAndStops()
        {
            _teacher.Send("{\"cmd\":1,\"data\":{\"Type\":1,\"GroupMode\":2}}", "83");
            Assert.Equal(Reply("83", 5, "{\"GroupMode\":2}"), Read(_student));
            Assert.Equal(Reply("ab", 1, "{\"IsStart\":true}"), Read(_pc));
            Assert.True(AidAppRuns(true));

            _teacher.Send("{\"cmd\":3,\"data\":{\"FileName\":\"q.png\"}}", "83");
            var url = K12FilePathConstants.GetFileUrlAddress("q.png", FileNames.MultiScreenDistributeSubject);
            Assert.Equal(Reply("aa", 4, new JObject { ["FileName"] = Path.Combine(K12FilePathConstants.UploadFilePath, "q.png") }.ToString()), Read(_aid));
            Assert.Equal(Reply("ab", 4, new JObject { ["FileName"] = url }.ToString()), Read(_pc));
            Assert.Equal(Reply("83", 3, new JObject { ["Url"] = url }.ToString()), Read(_student));

            _teacher.Send("{\"cmd\":4}", "83");
            Assert.Equal(Reply("83", 2, "{\"Id\":\"1\",\"Name\":\"第1组\",\"IsLogin\":true}"), Read(_teacher));

            _teacher.Send("{\"cmd\":1,\"data\":{\"Type\":0}}", "83");
            Assert.Equal(Reply("83", 5, "{\"GroupMode\":0}"), Read(_student));
            Assert.Equal(Reply("ab", 1, "{\"IsStart\":false}"), Read(_pc));
            Assert.Equal(Reply("ab", 6, "{}"), Read(_pc));
            Assert.True(AidAppRuns(false));
            _teacher.AssertNothingElseWasSent();
            _aid.AssertNothingElseWasSent();
        }

        [Fact]
        public void TheAidAppsFrameControlGroupBroadcastAndCloseReachTheGroupPCsAndTheTeacher()
        {
            _aid.Send("{\"cmd\":3,\"data\":{\"Id\":\"pc1\",\"IsStart\":true,\"Port\":9000}}", "aa");
            Assert.Equal(Reply("ab", 3, "{\"Id\":\"pc1\",\"IsStart\":true,\"Port\":9000}"), Read(_pc));

            // The group broadcast sends the PC's screen to the group PCs' UDP group.
            using (var group = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(ConfigurationManager.AppSettings["UDP-Group-Port"]))))
            {
                group.Client.ReceiveTimeout = 10000;
                _aid.Send("{\"cmd\":5,\"data\":{\"IsStart\":true}}", "aa");
                Assert.Equal(Reply("ab", 5, "{\"IsStart\":true}"), Read(_pc));
                var from = new IPEndPoint(IPAddress.Any, 0);
                var picture = group.Receive(ref from);
                Assert.True(picture.Length > 12);
                Assert.Equal(1, BitConverter.ToInt32(picture, 8));
                _aid.Send("{\"cmd\":5,\"data\":{\"IsStart\":false}}", "aa");
                Assert.Equal(Reply("ab", 5, "{\"IsStart\":false}"), Read(_pc));
            }
            // The PCs are told before the bus stops the broadcast.
            WaitFor(() => !LivingManager.Instance.IsMultiScreenStart);

            _aid.Send("{\"cmd\":6}", "aa");
            Assert.Equal(Reply("83", 6, "{}"), Read(_teacher));
            Assert.Equal(Reply("ab", 6, "{}"), Read(_pc));
            Assert.Equal(Reply("83", 5, "{\"GroupMode\":0}"), Read(_student));
            Assert.Equal(Reply("ab", 1, "{\"IsStart\":false}"), Read(_pc));
            Assert.Equal(Reply("ab", 6, "{}"), Read(_pc));
        }

        [Fact]
        public void AGroupPCsScreenshotInTwoBlocksReachesTheAidApp()
        {
            var screenshot = "{\"Kid\":\"pc1\",\"ImageString\":\"" + Convert.ToBase64String(new byte[3000]) + "\"}";
            var body = Encoding.UTF8.GetBytes("{\"cmd\":2,\"data\":" + screenshot + "}");
            _pc.Send(Block("ab", body.Take(2000).ToArray(), 2, 1).Concat(Block("ab", body.Skip(2000).ToArray(), 2, 2)).ToArray());

            var forwarded = JObject.Parse(_aid.ReadReply().Item2);
            Assert.Equal(2, (int)forwarded["cmd"]);
            Assert.Equal(JObject.Parse(screenshot)["ImageString"], forwarded["data"]["ImageString"]);
            Assert.Equal("pc1", (string)forwarded["data"]["Kid"]);
        }

        [Fact]
        public void ScreenshotsOfTwoGroupPCsInTwoBlocksEachReachTheAidAppWhole()
        {
            var pc2 = LoggedIn("P", "pc2", "2");
            var bodies = new[] { "pc1", "pc2" }.Select(kid => Encoding.UTF8.GetBytes("{\"cmd\":2,\"data\":{\"Kid\":\"" + kid + "\",\"ImageString\":\"" + Convert.ToBase64String(new byte[3000]) + "\"}}")).ToArray();

            // The heartbeat's answer (after the login's messages) shows that the block before it was taken.
            Action<Pad> taken = pad => { pad.Send("", "02"); while (!pad.ReadReply().Equals(Tuple.Create("02", ""))) { } };
            Func<string> forwardedKid = () => { JObject m; do m = JObject.Parse(_aid.ReadReply().Item2); while ((int)m["cmd"] != 2); return (string)m["data"]["Kid"]; };

            _pc.Send(Block("ab", bodies[0].Take(2000).ToArray(), 2, 1));
            taken(_pc);
            pc2.Send(Block("ab", bodies[1].Take(2000).ToArray(), 2, 1));
            taken(pc2);
            _pc.Send(Block("ab", bodies[0].Skip(2000).ToArray(), 2, 2));
            Assert.Equal("pc1", forwardedKid());
            pc2.Send(Block("ab", bodies[1].Skip(2000).ToArray(), 2, 2));
            Assert.Equal("pc2", forwardedKid());
        }

        [Fact]
        public void AScreenshotFromAPCThatIsNotLoggedInIsForwardedButTheTeacherIsNotToldOfIt()
        {
            var stranger = Connect();
            stranger.Send("{\"cmd\":0}", "ab");
            stranger.Send("{\"cmd\":2,\"data\":{\"Kid\":\"pc9\",\"ImageString\":\"AAAA\"}}", "ab");

            var forwarded = JObject.Parse(_aid.ReadReply().Item2);
            Assert.Equal("pc9", (string)forwarded["data"]["Kid"]);
            _teacher.Send("{\"cmd\":4}", "83");
            Assert.Equal(Reply("83", 2, "{\"Id\":\"1\",\"Name\":\"第1组\",\"IsLogin\":true}"), Read(_teacher));
            _teacher.AssertNothingElseWasSent();
            stranger.AssertNothingElseWasSent();
        }
    }
}
