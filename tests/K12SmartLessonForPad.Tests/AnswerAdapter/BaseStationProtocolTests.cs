using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models;
using K12AnswerAdapter;
using Xunit;

namespace K12SmartLessonForPad.Tests.AnswerAdapter
{
    public class BaseStationProtocolTests
    {
        static readonly BlockingCollection<Tuple<ResponseStatus, BaseModel>> Received = new BlockingCollection<Tuple<ResponseStatus, BaseModel>>();

        static K12DeviceManager OpenDevice()
        {
            // The character bitmaps the driver loads beside the program; none are needed here.
            var font = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gbk.dzk");
            if (!File.Exists(font))
                File.WriteAllBytes(font, new byte[0]);
            var manager = K12DeviceManager.Instance;
            if (TestBaseStation.Current == null)
                manager.OnReceivedData += (status, model) => Received.Add(Tuple.Create(status, model));
            var deadline = DateTime.Now.AddSeconds(10);
            while (!manager.manager.UsbConnected && DateTime.Now < deadline)
                Thread.Sleep(50);
            Assert.True(manager.manager.UsbConnected, "the base station was not opened");
            while (Received.TryTake(out _)) { }
            return manager;
        }

        [Fact]
        public void QuestionSenderHandsTheBuiltFrameToThePort()
        {
            OpenDevice();
            while (TestBaseStation.Current.Written.TryTake(out _)) { }

            var sender = new K12AdapterQuestionSender();
            var question = new SendQuestion
            {
                cmd = SendCmd.CMD_GDDL,
                name = "Quiz",
                course = (int)QuestionCourse.Math,
                questions = new[] { new Question { type = 1, bnum = 1, snum = 1 }, new Question { type = 1, bnum = 1, snum = 2 } },
            };
            // A work name longer than the frame's three bytes is refused before anything is sent.
            Assert.Equal("发送数据格式错误", sender.Send(question));
            Assert.False(TestBaseStation.Current.Written.TryTake(out _, 300));

            question.name = "Q01";
            Assert.Equal("", sender.Send(question));
            Assert.True(TestBaseStation.Current.Written.TryTake(out var report, 5000));
            // Report id 0, then the frame: header, broadcast address, length, command, ..., CRC, tail.
            Assert.Equal(0, report[0]);
            var frame = report.Skip(1).ToArray();
            Assert.Equal(new byte[] { 0xA0, 0xE0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, frame.Take(8));
            int n = frame[8];
            Assert.Equal(ConstantManager.CMD_ID_GDDL, frame[9]);
            Assert.Equal((byte)CourseType.Math, frame[10]);
            Assert.Equal(new CRC8Calc(CRC8_POLY.CRC8_CCITT).Checksum(frame.Skip(8).Take(n + 1).ToArray()), frame[9 + n]);
            Assert.Equal(new byte[] { 0xDE, 0xAF }, frame.Skip(10 + n).Take(2));
        }

        [Fact]
        public void AnAcknowledgementIsReadBackAndADamagedFrameIsRejected()
        {
            OpenDevice();
            var mac = new byte[] { 1, 2, 3, 4, 5, 6 };
            var ack = BulidCommond.Bulid_CMD_ACKO(out var status, mac, ConstantManager.CMD_ID_STNO);
            Assert.Equal(BulidCmdStatus.CMD_OK, status);

            TestBaseStation.Current.ToRead.Add(new byte[] { 0 }.Concat(ack).ToArray());
            Assert.True(Received.TryTake(out var good, 5000));
            Assert.Equal(ResponseStatus.RES_ACKO, good.Item1);
            Assert.IsType<ACKOModel>(good.Item2);
            Assert.Equal(ConstantManager.CMD_ID_STNO, good.Item2.Cmd);
            Assert.Equal(mac, good.Item2.MacAddress);

            var damaged = (byte[])ack.Clone();
            damaged[10] ^= 0x01;
            TestBaseStation.Current.ToRead.Add(new byte[] { 0 }.Concat(damaged).ToArray());
            Assert.True(Received.TryTake(out var bad, 5000));
            Assert.Equal(ResponseStatus.RES_ERR, bad.Item1);
        }
    }
}
