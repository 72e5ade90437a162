using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using K12AlroTixWritingPad;
using K12AlroTixWritingPad.Models;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using Xunit;

namespace K12SmartLessonForPad.Tests.WritingPad
{
    /// <summary>
    /// Opens the Wi-Fi pads' service as the AlroTix pad manager does (WritePadManager.Open), on a
    /// free port, with the question manager listening, and plays the pads on the SDK stand-in's link.
    /// </summary>
    public class AlroTixPads : IDisposable
    {
        public readonly PadPeer Pads;
        public readonly List<StudentQuestionModel> Confirmed = new List<StudentQuestionModel>();
        public TaskCompletionSource<StudentQuestionModel> NextConfirm = new TaskCompletionSource<StudentQuestionModel>();

        public AlroTixPads()
        {
            QuestionManager.Instance.OnConfirm += model =>
            {
                lock (Confirmed) Confirmed.Add(model);
                NextConfirm.TrySetResult(model);
            };
            var started = new TaskCompletionSource<bool>();
            WritePadManager.Instance.OnDeviceStart += ok => started.TrySetResult(ok);
            var port = PadPeer.FreePort();
            WritePadManager.Instance.Open(port);
            Assert.True(PadPeer.Wait(started, "the pad service did not report its start"));
            Pads = new PadPeer(port);
        }

        /// <summary>Brings a pad online and waits until the question manager has it.</summary>
        public void Online(string mac, string uid)
        {
            Pads.Send($"online {mac} {uid} {uid} 20000 15000 1024");
            var deadline = DateTime.Now.AddSeconds(10);
            // The pad thread adds to the list while this reads it, so each look is at a copy.
            while (!OnlineCopy().Any(d => d.uid == uid) && DateTime.Now < deadline)
                Thread.Sleep(50);
            Assert.Contains(OnlineCopy(), d => d.uid == uid && d.mac == mac && d.maxX == 20000);
        }

        static DevInfoModel[] OnlineCopy()
        {
            return QuestionManager.Instance._onlineDevice.ToArray().Where(d => d != null).ToArray();
        }

        public void Dispose()
        {
            Pads.Dispose();
            WritePadManager.Instance.Close();
        }
    }

    public class AlroTixPadTests : IClassFixture<AlroTixPads>
    {
        readonly AlroTixPads pads;

        public AlroTixPadTests(AlroTixPads pads)
        {
            this.pads = pads;
            pads.NextConfirm = new TaskCompletionSource<StudentQuestionModel>();
        }

        static List<QuestionModel> Questions() => new List<QuestionModel>
        {
            new QuestionModel { uuid = "q1", sNumber = "1", type = "1", answer = "A" },
            new QuestionModel { uuid = "q2", sNumber = "2", type = "1", answer = "AC", IsMultiChoice = true },
            new QuestionModel { uuid = "q3", sNumber = "3", type = "3" },
            new QuestionModel { uuid = "q4", sNumber = "4", type = "4" },
        };

        [Fact]
        public void APadAnswersTheQuestionsAndItsStrokesAndAnswersReachTheConfirm()
        {
            pads.Online("AA-00-00-00-00-01", "PAD-A1");
            QuestionManager.Instance.SetStudents(new List<StudentInfo> { new StudentInfo { Kid = "k1", Name = "Li", Wacom_SN = "PAD-A1" } });
            QuestionManager.Instance.SetQuestion(new DistributeQuestionModel { classType = 1 }, Questions());

            // Choice questions and the first written one go to the pad, numbered as sent, then answering opens.
            Assert.Equal("AA-00-00-00-00-01 multi 1:2,2:3,3:0", pads.Pads.Expect("AA-00-00-00-00-01", "multi"));
            Assert.Equal("AA-00-00-00-00-01 common 0", pads.Pads.Expect("AA-00-00-00-00-01", "common"));

            pads.Pads.Send("answer AA-00-00-00-00-01 1 0x01", "answer AA-00-00-00-00-01 2 0x05",
                "pen AA-00-00-00-00-01 100 200 300", "pen AA-00-00-00-00-01 100 200 310", "pen AA-00-00-00-00-01 110 210 0");
            Thread.Sleep(500);
            pads.Pads.Send("key AA-00-00-00-00-01 1024");

            var confirmed = PadPeer.Wait(pads.NextConfirm, "the pad's confirm key did not reach the question manager");
            Assert.Equal("k1", confirmed.Kid);
            Assert.Equal("AA-00-00-00-00-01", confirmed.StrMac);
            Assert.Equal("A", confirmed.GetAnswer("1"));
            Assert.Equal("AC", confirmed.GetAnswer("2"));
            Assert.Equal(string.Empty, confirmed.GetAnswer("3"));
            Assert.Equal(new[] { "100,200,300", "110,210,0" }, confirmed.Tracks.Select(p => $"{p.x},{p.y},{p.pressure}"));
            Assert.Equal(new[] { "q1", "q2", "q3", "q4" }, confirmed.SourceQuestions.Select(q => q.uuid));
        }

        [Fact]
        public void StrokesAndKeysFromAPadNotInTheRosterReachNoStudent()
        {
            pads.Online("AA-00-00-00-00-02", "PAD-A2");
            pads.Online("AA-00-00-00-00-03", "PAD-STRANGER");
            QuestionManager.Instance.SetStudents(new List<StudentInfo> { new StudentInfo { Kid = "k2", Name = "Wang", Wacom_SN = "PAD-A2" } });
            lock (pads.Confirmed) pads.Confirmed.Clear();
            QuestionManager.Instance.SetQuestion(new DistributeQuestionModel { classType = 1 }, Questions());
            pads.Pads.Expect("AA-00-00-00-00-02", "common");

            pads.Pads.Send("pen AA-00-00-00-00-03 7 7 100", "answer AA-00-00-00-00-03 1 0x02", "key AA-00-00-00-00-03 1024",
                "pen AA-00-00-00-00-02 50 60 200");
            Thread.Sleep(500);
            pads.Pads.Send("key AA-00-00-00-00-02 1024");

            var confirmed = PadPeer.Wait(pads.NextConfirm, "the roster pad's confirm key did not reach the question manager");
            Thread.Sleep(300);
            Assert.Equal("k2", confirmed.Kid);
            Assert.Equal(new[] { "50,60,200" }, confirmed.Tracks.Select(p => $"{p.x},{p.y},{p.pressure}"));
            Assert.Equal(string.Empty, confirmed.GetAnswer("1"));
            lock (pads.Confirmed) Assert.Equal(new[] { "k2" }, pads.Confirmed.Select(m => m.Kid));
        }
    }
}
