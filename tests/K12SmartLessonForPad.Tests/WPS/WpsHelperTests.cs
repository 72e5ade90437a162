using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.WPS
{
    /// <summary>
    /// Starts the helper as README starts it (bundled beside the Monitor, which starts it) with its
    /// port pointed at a listener here, and plays the teacher app's side of the socket.
    /// </summary>
    public class WpsHelperFixture : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "k12wps-" + Guid.NewGuid().ToString("N"));
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Process monitor;
        readonly Socket peer;
        string pending = "";

        public WpsHelperFixture()
        {
            Directory.CreateDirectory(Dir);
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "K12SmartLessonForPad.Monitor.exe"), Path.Combine(Dir, "K12SmartLessonForPad.Monitor.exe"));
            var bundle = Process.Start(new ProcessStartInfo("mkbundle", "--simple --machine-config /etc/mono/4.5/machine.config --config /etc/mono/config " +
                $"-L \"{bin}\" -o \"{Path.Combine(Dir, "K12SmartLessonWPS.exe")}\" \"{Path.Combine(bin, "K12SmartLessonWPS.exe")}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            bundle.StandardOutput.ReadToEnd();
            bundle.WaitForExit();
            Assert.Equal(0, bundle.ExitCode);
            listener.Start();
            File.WriteAllText(Path.Combine(Dir, "K12SmartLessonWPS.exe.config"), "<configuration><appSettings><add key=\"ServerPort\" value=\"" +
                ((IPEndPoint)listener.LocalEndpoint).Port + "\" /></appSettings></configuration>");
            monitor = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Dir, "K12SmartLessonForPad.Monitor.exe")}\"") { UseShellExecute = false, WorkingDirectory = Dir });
            var deadline = DateTime.Now.AddSeconds(60);
            while (!listener.Pending() && DateTime.Now < deadline)
                System.Threading.Thread.Sleep(200);
            Assert.True(listener.Pending(), "the helper did not connect");
            peer = listener.AcceptSocket();
        }

        public void Send(object message) => peer.Send(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message) + "☉"));

        /// <summary>The next message from the helper, or null when none comes within the wait.</summary>
        public JObject Receive(int seconds = 20)
        {
            peer.ReceiveTimeout = seconds * 1000;
            var buffer = new byte[8192];
            while (!pending.Contains("☉"))
            {
                try { pending += Encoding.UTF8.GetString(buffer, 0, peer.Receive(buffer)); }
                catch (SocketException) { return null; }
            }
            var message = pending.Substring(0, pending.IndexOf('☉'));
            pending = pending.Substring(message.Length + 1);
            return JObject.Parse(message);
        }

        public void Dispose()
        {
            monitor.Kill();
            monitor.WaitForExit(5000);
            foreach (var helper in Process.GetProcessesByName("K12SmartLessonWPS"))
                if (File.ReadAllText($"/proc/{helper.Id}/cmdline").Contains(Dir))
                {
                    helper.Kill();
                    helper.WaitForExit(5000);
                }
            peer.Close();
            listener.Stop();
            Directory.Delete(Dir, true);
        }
    }

    public class WpsHelperTests : IClassFixture<WpsHelperFixture>
    {
        readonly WpsHelperFixture helper;

        public WpsHelperTests(WpsHelperFixture helper) { this.helper = helper; }

        static void Zip(string file, params (string name, string text)[] entries)
        {
            using (var zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
                foreach (var (name, text) in entries)
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(text);
        }

        [Fact]
        public void OpensPagesClosesAndConvertsWhatThePeerAsks()
        {
            var ppt = Path.Combine(helper.Dir, "lesson.pptx");
            Zip(ppt, Enumerable.Range(1, 3).Select(i => ($"ppt/slides/slide{i}.xml", $"<p:sld xmlns:p=\"p\" xmlns:a=\"a\"><a:t>Slide {i}</a:t></p:sld>")).ToArray());
            var images = Path.Combine(helper.Dir, "images");
            helper.Send(new { cmd = 1, FileName = ppt, ExportDir = images, documentFile = "lesson", Number = 2, FrameIndex = 0, PowerPoint = new { Flag = 1 } });
            for (int i = 1; i <= 3; i++)
            {
                var progress = helper.Receive();
                Assert.Equal(new { cmd = 4, CurrentIndex = i, TotalCount = 3, File = "lesson" }.ToString(),
                    new { cmd = (int)progress["cmd"], CurrentIndex = (int)progress["CurrentIndex"], TotalCount = (int)progress["TotalCount"], File = (string)progress["File"] }.ToString());
                Assert.True(File.Exists(Path.Combine(images, i + ".jpg")));
            }
            Page(2, 1, 2);

            helper.Send(new { cmd = 2, Operate = 1, PowerPointInfo = new { Flag = 2 } });
            Page(1, 2, 3);
            helper.Send(new { cmd = 2, Operate = 2, Page = 1, PowerPointInfo = new { Flag = 3 } });
            Page(2, 3, 1);

            helper.Send(new { cmd = 3 });
            helper.Send(new { cmd = 2, Operate = 1, PowerPointInfo = new { Flag = 4 } });
            Assert.Equal(99, (int)helper.Receive()["cmd"]);

            var docx = Path.Combine(helper.Dir, "notes.docx");
            Zip(docx, ("word/document.xml", "<w:document xmlns:w=\"w\"><w:body><w:p><w:r><w:t>one</w:t><w:br w:type=\"page\"/><w:t>two</w:t></w:r></w:p></w:body></w:document>"));
            var pdf = Path.Combine(helper.Dir, "pdf", "notes.pdf");
            helper.Send(new { cmd = 10, FileName = docx, PDFExportFileName = pdf });
            var result = helper.Receive();
            Assert.Equal(new { cmd = 11, IsSuccess = true, PDFExportFileName = pdf }.ToString(),
                new { cmd = (int)result["cmd"], IsSuccess = (bool)result["IsSuccess"], PDFExportFileName = (string)result["PDFExportFileName"] }.ToString());
            var text = File.ReadAllText(pdf);
            Assert.StartsWith("%PDF-", text);
            Assert.Contains("/Count 2", text);
        }

        void Page(int type, int flag, int number)
        {
            var page = helper.Receive();
            Assert.Equal(new { cmd = 5, Type = type, Flag = flag, Number = number }.ToString(),
                new { cmd = (int)page["cmd"], Type = (int)page["Type"], Flag = (int)page["PowerPoint"]["Flag"], Number = (int)page["PowerPoint"]["Number"] }.ToString());
        }

        [Fact]
        public void OpenOfAMissingFileAnswersWithAnError()
        {
            helper.Send(new { cmd = 1, FileName = Path.Combine(helper.Dir, "missing.pptx"), ExportDir = Path.Combine(helper.Dir, "none"), Number = 1, PowerPoint = new { Flag = 9 } });
            var reply = helper.Receive(10);
            Assert.NotNull(reply);
            Assert.Equal(99, (int)reply["cmd"]);
            Assert.Contains("missing.pptx", (string)reply["ErrorMsg"]);
        }
    }
}
