using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.DataCache;
using K12AdapterLibrary.Handlers;
using K12AdapterLibrary.Models;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using K12BaseStation.StandIn;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using Xunit;

namespace K12SmartLessonForPad.Tests.AnswerAdapter
{
    /// <summary>
    /// The answer clickers through the base station's stand-in (named by App.config), with the
    /// library's handlers joined to the device as MainForm.AnswerAdapterInitial joins them.
    /// </summary>
    public class BaseStationProtocolTests
    {
        static readonly BlockingCollection<Tuple<ResponseStatus, BaseModel>> Received = new BlockingCollection<Tuple<ResponseStatus, BaseModel>>();
        internal static readonly BlockingCollection<byte[]> Written = new BlockingCollection<byte[]>();
        static readonly BlockingCollection<ReceiveAnswer> Answers = new BlockingCollection<ReceiveAnswer>();
        static bool joined;

        /// <summary>The one base-station fixture of the process; the clicker server jobs open it here too.</summary>
        internal static K12DeviceManager OpenDevice()
        {
            var manager = K12DeviceManager.Instance;
            if (!joined)
            {
                joined = true;
                var dataHandler = new DeviceReceiveDataHandler(new ResponseReceiveACKEHandler(), new ResponseReceiveACKOHandler(), new ResponseReceiveDataHandler());
                manager.OnDeviceChanged += new DeviceStatusChangedHandler().Handle;
                manager.OnReceivedData += dataHandler.Handle;
                manager.OnReceivedData += (status, model) => Received.Add(Tuple.Create(status, model));
                // Flag 0: a frame the PC hands the port.
                manager.OnBackData += (data, flag) => { if (flag == 0) Written.Add(data); };
                EventBusManager.Instance.Subscribe<ReceiveAnswerEventData>(e => Answers.Add(e.Answer));
            }
            var deadline = DateTime.Now.AddSeconds(10);
            while (!manager.manager.UsbConnected && DateTime.Now < deadline)
                Thread.Sleep(50);
            Assert.True(manager.manager.UsbConnected, "the base station was not opened");
            while (Received.TryTake(out _)) { }
            while (Written.TryTake(out _)) { }
            return manager;
        }

        /// <summary>
        /// What the library does when the base arrives: ask for its info, which marks it connected.
        /// </summary>
        internal static void AskBaseInfo()
        {
            new DeviceStatusChangedHandler().Handle(BaseStatus.BASE_STATUS_ARRIVED);
        }

        /// <summary>
        /// Hands the base station one clicker event line on its loopback port and returns its reply;
        /// a question the PC has just broadcast may still be on its way to the base.
        /// </summary>
        internal static string Hand(string line)
        {
            int port = int.Parse(ConfigurationManager.AppSettings["AnswerAdapterDevicePort"]);
            var deadline = DateTime.Now.AddSeconds(5);
            while (true)
            {
                string reply;
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    var stream = client.GetStream();
                    var writer = new StreamWriter(stream) { AutoFlush = true };
                    writer.Write(line + "\n");
                    reply = new StreamReader(stream).ReadLine();
                }
                if (reply != "error no question is on the clickers" || DateTime.Now > deadline)
                    return reply;
                Thread.Sleep(50);
            }
        }

        internal static T Next<T>(BlockingCollection<T> items, Func<T, bool> match, int milliseconds = 5000)
        {
            var deadline = DateTime.Now.AddMilliseconds(milliseconds);
            while (true)
            {
                var left = (int)(deadline - DateTime.Now).TotalMilliseconds;
                if (left <= 0 || !items.TryTake(out var item, left))
                    return default(T);
                if (match(item))
                    return item;
            }
        }

        internal static StudentInfo Student(string name, string kid, string number, string clicker)
        {
            // The roster gives a clicker's serial; its characters after the seventh are the address.
            var student = new StudentInfo { Name = name, Kid = kid, SNumber = number };
            student.AddSN("CLICKER" + clicker);
            CacheDataFactory.UpdateStudentList(new List<StudentInfo> { student });
            return student;
        }

        static byte[] Ascii(string text) => System.Text.Encoding.ASCII.GetBytes(text);

        [Fact]
        public void TheBaseInfoRequestGetsTheBaseStationsIdentity()
        {
            OpenDevice();
            AskBaseInfo();

            var reply = Next(Received, r => r.Item1 == ResponseStatus.RES_DATA && r.Item2 is SDBIModel);
            Assert.NotNull(reply);
            var info = (SDBIModel)reply.Item2;
            Assert.Equal(BaseStationStream.BaseMac, info.MacAddress);
            Assert.Equal(BaseStationStream.BaseMac, info.Address);
            Assert.Equal(BaseStationStream.BaseName, info.BaseName);
            Assert.Equal(BaseStationStream.DefaultChannel, info.Channel);
            // The base's details are kept for the sign-in replies and the "60" status.
            Assert.True(DeviceInfo.IsConnect);
            Assert.Equal(BaseStationStream.BaseMac, DeviceInfo.MacAddress);
            Assert.Equal(BaseStationStream.BaseName, DeviceInfo.BaseName);
            Assert.Equal(BaseStationStream.DefaultChannel, DeviceInfo.Channel);
        }

        [Fact]
        public void AWorkSentToTheClickersIsAnsweredThroughTheBaseStation()
        {
            OpenDevice();
            Student("Li", "kid-301", "000301", "CK0301");

            var sender = new K12AdapterQuestionSender();
            var work = new SendQuestion
            {
                cmd = SendCmd.CMD_WKDL,
                name = "Quiz",
                course = (int)QuestionCourse.Math,
                questions = new[]
                {
                    new Question { type = 0, bnum = 1, snum = 1, uuid = "q1" },
                    new Question { type = 2, bnum = 2, snum = 2, uuid = "q2" },
                    new Question { type = 1, bnum = 3, snum = 3, uuid = "q3" },
                },
            };
            // A work name longer than the frame's three bytes is refused before anything is sent.
            Assert.Equal("发送数据格式错误", sender.Send(work));
            Assert.Null(Next(Written, f => f[9] == ConstantManager.CMD_ID_WKDL, 300));

            work.name = "W03";
            Assert.Equal("", sender.Send(work));
            var frame = Next(Written, f => f[9] == ConstantManager.CMD_ID_WKDL);
            Assert.NotNull(frame);
            // Header, broadcast address, length, command, course, name, count, ranges, CRC, tail.
            Assert.Equal(new byte[] { 0xA0, 0xE0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, frame.Take(8));
            int n = frame[8];
            Assert.Equal((byte)CourseType.Math, frame[10]);
            Assert.Equal(Ascii("W03"), frame.Skip(11).Take(3));
            Assert.Equal(3, frame[14]);
            Assert.Equal(new CRC8Calc(CRC8_POLY.CRC8_CCITT).Checksum(frame.Skip(8).Take(n + 1).ToArray()), frame[9 + n]);
            Assert.Equal(new byte[] { 0xDE, 0xAF }, frame.Skip(10 + n).Take(2));

            Assert.Equal("ok", Hand("answer CK0301 B Y AC"));
            var answer = Next(Answers, a => a.kid == "kid-301");
            Assert.NotNull(answer);
            Assert.Equal(2, answer.cmd);
            Assert.Equal("W03", answer.name);
            Assert.Equal("000301", answer.sNumber);
            Assert.Equal(new[] { "B", "Y", "A,C" }, answer.answers.Select(a => a.answer));
            Assert.Equal(new[] { "q1", "q2", "q3" }, answer.answers.Select(a => a.uuid));
            Assert.Equal(new[] { "1.1", "2.2", "3.3" }, answer.answers.Select(a => a.number));
        }

        [Fact]
        public void ASignedInClickerIsBoundThroughItsAcknowledgements()
        {
            OpenDevice();
            AskBaseInfo();
            var deadline = DateTime.Now.AddSeconds(5);
            while (!DeviceInfo.IsConnect && DateTime.Now < deadline)
                Thread.Sleep(50);
            Student("Wang", "kid-302", "000302", "CK0302");
            var clicker = Ascii("CK0302");

            // A clicker holding no student number signs in: the PC answers with the base's details,
            // then gives it the student's number and confirms the binding, each step on the last's
            // acknowledgement.
            Assert.Equal("ok", Hand("signin CK0302"));
            Func<byte[], bool> toClicker = f => f.Skip(2).Take(6).SequenceEqual(clicker);
            var csrs = Next(Written, f => toClicker(f) && f[9] == ConstantManager.CMD_ID_CSRS);
            Assert.NotNull(csrs);
            Assert.Equal(BaseStationStream.BaseMac, csrs.Skip(10).Take(6));
            var stno = Next(Written, f => toClicker(f) && f[9] == ConstantManager.CMD_ID_STNO);
            Assert.NotNull(stno);
            Assert.Equal(Ascii("000302"), stno.Skip(10).Take(6));
            Assert.NotNull(Next(Written, f => toClicker(f) && f[9] == ConstantManager.CMD_ID_BDOK));
            deadline = DateTime.Now.AddSeconds(5);
            Func<bool> bound = () => K12AnwerAdapterSessionFactory.GetSessions().ToArray().Any(s => s.Match(clicker) && s.IsBind);
            while (!bound() && DateTime.Now < deadline)
                Thread.Sleep(50);
            Assert.True(bound());
        }

        [Fact]
        public void AClickerOfARosterStudentWithNoNameSignsInAndIsBound()
        {
            OpenDevice();
            AskBaseInfo();
            var deadline = DateTime.Now.AddSeconds(5);
            while (!DeviceInfo.IsConnect && DateTime.Now < deadline)
                Thread.Sleep(50);
            Student(null, "kid-304", "000304", "CK0304");
            var clicker = Ascii("CK0304");

            // The handshake runs as for a named student, with a blank name for the display.
            Assert.Equal("ok", Hand("signin CK0304"));
            Func<byte[], bool> toClicker = f => f.Skip(2).Take(6).SequenceEqual(clicker);
            Assert.NotNull(Next(Written, f => toClicker(f) && f[9] == ConstantManager.CMD_ID_CSRS));
            var stno = Next(Written, f => toClicker(f) && f[9] == ConstantManager.CMD_ID_STNO);
            Assert.NotNull(stno);
            Assert.Equal(Ascii("000304"), stno.Skip(10).Take(6));
            Assert.Equal(new byte[8], stno.Skip(34).Take(8));
            Assert.NotNull(Next(Written, f => toClicker(f) && f[9] == ConstantManager.CMD_ID_BDOK));
            deadline = DateTime.Now.AddSeconds(5);
            Func<bool> bound = () => K12AnwerAdapterSessionFactory.GetSessions().ToArray().Any(s => s.Match(clicker) && s.IsBind);
            while (!bound() && DateTime.Now < deadline)
                Thread.Sleep(50);
            Assert.True(bound());
        }

        [Fact]
        public void AFrameDamagedOnTheWayFromTheBaseStationIsRejected()
        {
            OpenDevice();
            var clicker = Ascii("CK0303");
            Assert.Equal("ok", Hand("heartbeat CK0303"));
            var good = Next(Received, r => r.Item2?.MacAddress != null && r.Item2.MacAddress.SequenceEqual(clicker));
            Assert.NotNull(good);
            Assert.Equal(ResponseStatus.RES_DATA, good.Item1);
            Assert.Equal((byte)CMDCode.HEBA, good.Item2.Cmd);

            Assert.Equal("ok", Hand("garbled heartbeat CK0303"));
            // A rejected frame comes back whole, with no address read from it.
            var bad = Next(Received, r => r.Item2?.ResultData != null && r.Item2.ResultData.Skip(2).Take(6).SequenceEqual(clicker));
            Assert.NotNull(bad);
            Assert.Equal(ResponseStatus.RES_ERR, bad.Item1);
        }
    }
}
