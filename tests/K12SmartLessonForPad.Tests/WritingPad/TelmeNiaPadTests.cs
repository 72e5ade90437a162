using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using K12TelmeNiaWritingPad;
using K12TelmeNiaWritingPad.Models;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using Xunit;

namespace K12SmartLessonForPad.Tests.WritingPad
{
    public class TelmeNiaPadTests
    {
        /// <summary>
        /// Plays the TelmeNia pad manager's part: routes the roster's pads, opens the access point
        /// and asks each pad that comes online for its ranges; then a pad answers a question set.
        /// </summary>
        [Fact]
        public void APadRoutedByTheAccessPointAnswersTheQuestionsAndConfirms()
        {
            const string mac = "AB-00-00-00-00-01";
            var port = PadPeer.FreePort();
            Environment.SetEnvironmentVariable("USBAP_PORT", port.ToString());
            var confirmed = new TaskCompletionSource<StudentQuestionModel>();
            var info = new TaskCompletionSource<TelmeNiaDeviceInfo>();
            Action<StudentQuestionModel> onConfirm = model => confirmed.TrySetResult(model);
            Action<TelmeNiaDeviceOnlineStatusModel> onStatus = status => { if (status.isOnline) WritePadManager.Instance.GetDeviceInfo(status.mac); };
            Action<TelmeNiaDeviceInfo> onInfo = device => info.TrySetResult(device);
            QuestionManager.Instance.OnConfirm += onConfirm;
            WritePadManager.Instance.OnDeviceOnlineStatusChanged += onStatus;
            WritePadManager.Instance.OnDeviceInfo += onInfo;
            QuestionManager.Instance.SetStudents(new List<StudentInfo> { new StudentInfo { Kid = "k7", Name = "Zhao", Wacom_SN = mac } });
            WritePadManager.Instance.StopRouting();
            WritePadManager.Instance.RegisterWritePadMacAddress(mac);
            WritePadManager.Instance.StartRouting();
            WritePadManager.Instance.ConnectAP();
            try
            {
                using (var pads = new PadPeer(port))
                {
                    pads.Send($"online {mac} 14800 21000 512");
                    var device = PadPeer.Wait(info, "the pad's ranges did not come back");
                    Assert.Equal(21000, device.maxX);
                    Assert.Equal(14800, device.maxY);

                    QuestionManager.Instance.SetQuestion(new DistributeQuestionModel { classType = 1 }, new List<QuestionModel>
                    {
                        new QuestionModel { uuid = "u1", sNumber = "1", type = "1", answer = "B" },
                        new QuestionModel { uuid = "u2", sNumber = "2", type = "2", answer = "1" },
                    });
                    // The first question is shown as a single choice; A with Down stores A and shows
                    // the true/false one; T with Confirm stores "1" and hands the answers in.
                    Assert.Equal($"{mac} question 1 2 0", pads.Expect(mac, "question"));
                    pads.Send($"pen {mac} 30 40 200", $"button {mac} 0x404 0 0");
                    Assert.Equal($"{mac} question 2 1 0", pads.Expect(mac, "question"));
                    pads.Send($"button {mac} 0x202 0 0");

                    var model = PadPeer.Wait(confirmed, "the pad's confirm did not reach the question manager");
                    Assert.Equal("k7", model.Kid);
                    Assert.Equal("A", model.GetAnswer("u1").answer);
                    Assert.Equal("1", model.GetAnswer("u2").answer);
                    Assert.Equal(new[] { "30,40,200" }, model.Tracks.Select(p => $"{p.x},{p.y},{p.pressure}"));
                }
            }
            finally
            {
                QuestionManager.Instance.OnConfirm -= onConfirm;
                WritePadManager.Instance.OnDeviceOnlineStatusChanged -= onStatus;
                WritePadManager.Instance.OnDeviceInfo -= onInfo;
                WritePadManager.Instance.DisconnectAP();
            }
        }
    }
}
