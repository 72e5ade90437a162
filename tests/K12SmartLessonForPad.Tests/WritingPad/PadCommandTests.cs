using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Windows.Forms;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.WritingPad
{
    /// <summary>
    /// "63" and "64" from the teacher's pad through the command server to the USB access-point pads
    /// (WritePadType 2), with the pad manager created as MainForm creates it and the roster routed
    /// as the "03" roster command routes it.
    /// </summary>
    public class PadCommandTests
    {
        [Fact]
        public void AQuestionAndItsEndReachTheRostersPad()
        {
            const string mac = "AB-00-00-00-00-08";
            var port = PadPeer.FreePort();
            Environment.SetEnvironmentVariable("USBAP_PORT", port.ToString());
            var bootstrap = BootstrapFactory.CreateBootstrap();
            Assert.True(bootstrap.Initialize());
            var server = (K12SocketServer)bootstrap.AppServers.Single(p => p.Name == "mySocketServer");
            var configuredPort = server.Config.Port;
            server.Config.Port = PadPeer.FreePort();
            var student = new StudentInfo { Kid = "k8", Name = "Sun", Wacom_SN = mac };
            // The pad manager takes the open main window as its context.
            var form = new Form();
            form.Show();
            try
            {
                Assert.Equal(SuperSocket.SocketBase.StartResult.Success, bootstrap.Start());
                CacheDataFactory.WritePadType = WritePadType.TelmeNiaPad;
                var manager = TelmeNiaWritingPadManager.Instance;
                PadPeer.OpenAccessPoint(port);
                CacheDataFactory.StudentList.Add(student);
                K12TelmeNiaWritingPad.QuestionManager.Instance.SetStudents(CacheDataFactory.StudentList);
                K12TelmeNiaWritingPadSessionFactory.AddMacAddressToRoute();
                using (var pads = new PadPeer(port))
                using (var teacher = new TcpClient())
                {
                    pads.Send($"online {mac} 14800 21000 512");
                    teacher.Connect(IPAddress.Loopback, server.Config.Port);
                    var questions = "[{\\\"uuid\\\":\\\"u1\\\",\\\"sNumber\\\":\\\"1\\\",\\\"type\\\":\\\"1\\\",\\\"answer\\\":\\\"B\\\"},{\\\"uuid\\\":\\\"u2\\\",\\\"sNumber\\\":\\\"2\\\",\\\"type\\\":\\\"2\\\",\\\"answer\\\":\\\"1\\\"}]";
                    var data = PackageHelper.MessageToBytes("{\"classType\":1,\"qJson\":\"" + questions + "\"}", "63");
                    teacher.GetStream().Write(data, 0, data.Length);
                    Assert.Equal($"{mac} question 1 2 0", pads.Expect(mac, "question"));

                    data = PackageHelper.MessageToBytes("{\"EndSecond\":0,\"EndAnswer\":1}", "64");
                    teacher.GetStream().Write(data, 0, data.Length);
                    // The end goes to the access point's all-pads address.
                    Assert.Equal("00-00-00-00-00-00 end", pads.Expect("00-00-00-00-00-00", "end"));
                    // A heartbeat answered next shows the "64" handler is done (the question cleared).
                    data = PackageHelper.MessageToBytes("", "02");
                    teacher.GetStream().Write(data, 0, data.Length);
                    var header = new byte[14];
                    teacher.ReceiveTimeout = 10000;
                    Assert.Equal(14, teacher.GetStream().Read(header, 0, 14));
                    Assert.Equal("02", System.Text.Encoding.UTF8.GetString(header, 0, 2));

                    // A pad of the roster that comes online after the end is not given the ended question.
                    const string late = "AB-00-00-00-00-09";
                    CacheDataFactory.StudentList.Add(new StudentInfo { Kid = "k9", Name = "Qian", Wacom_SN = late });
                    K12TelmeNiaWritingPad.QuestionManager.Instance.SetStudents(CacheDataFactory.StudentList);
                    K12TelmeNiaWritingPadSessionFactory.AddMacAddressToRoute();
                    pads.Send($"online {late} 14800 21000 512");
                    System.Threading.Thread.Sleep(1000);
                    // Once it is off again its pen is refused: the first line to it.
                    pads.Send($"offline {late}", $"pen {late} 1 1 1");
                    Assert.Equal($"{late} refused", pads.Expect(late, ""));
                }
            }
            finally
            {
                CacheDataFactory.StudentList.RemoveAll(s => s.Kid == "k8" || s.Kid == "k9");
                K12TelmeNiaWritingPad.WritePadManager.Instance.DisconnectAP();
                server.Stop();
                server.Config.Port = configuredPort;
                form.Close();
            }
        }
    }
}
