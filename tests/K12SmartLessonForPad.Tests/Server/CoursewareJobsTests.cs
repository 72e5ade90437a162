using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using Xunit;

namespace K12SmartLessonForPad.Tests.Server
{
    /// <summary>
    /// Courseware jobs of issue 11 through the command server started as MainForm starts it, a
    /// teacher pad on loopback marked logged in as LoginCommandHandler's callback marks it (the
    /// store does not run under Mono), and the managers subscribed as MainForm subscribes them.
    /// </summary>
    public class CoursewareJobsTests : IDisposable
    {
        private readonly K12SocketServer _server;
        private readonly int _configuredPort;
        private readonly string _teacherKid;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly K12SocketSession _session;

        public CoursewareJobsTests()
        {
            var bootstrap = BootstrapFactory.CreateBootstrap();
            Assert.True(bootstrap.Initialize());
            _server = (K12SocketServer)bootstrap.AppServers.Single(p => p.Name == "mySocketServer");
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            _configuredPort = _server.Config.Port;
            _server.Config.Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var connected = new ManualResetEventSlim();
            K12SocketSession session = null;
            _server.NewSessionConnected += s => { session = s; connected.Set(); };
            Assert.Equal(StartResult.Success, bootstrap.Start());
            _client = new TcpClient { NoDelay = true, ReceiveTimeout = 5000 };
            _client.Connect(IPAddress.Loopback, _server.Config.Port);
            _stream = _client.GetStream();
            Assert.True(connected.Wait(5000));
            _session = session;
            _session.IsLoggedIn = true;
            _session.Kid = "t11";
            _session.Type = "T";
            _session.HeartBeatTime = DateTime.Now;
            _teacherKid = CacheDataFactory.TeacherKid;
            CacheDataFactory.TeacherKid = "t11";
            K12SessionFactory.AddNewClient("t11", _session);
        }

        public void Dispose()
        {
            _client.Close();
            K12SessionFactory.RemoveClient("t11");
            K12SessionFactory.RemoveClient(_session);
            CacheDataFactory.TeacherKid = _teacherKid;
            _server.Stop();
            _server.Config.Port = _configuredPort;
        }

        private void Send(string body, string key)
        {
            var data = PackageHelper.MessageToBytes(body, key);
            _stream.Write(data, 0, data.Length);
        }

        private byte[] ReadBytes(int count)
        {
            var data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = _stream.Read(data, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
            }
            return data;
        }

        private Tuple<string, string> ReadReply()
        {
            var header = ReadBytes(14);
            var body = ReadBytes(BitConverter.ToInt32(header, 2));
            return Tuple.Create(Encoding.UTF8.GetString(header, 0, 2), Encoding.UTF8.GetString(body));
        }

        [Fact]
        public void AFileInTheUploadFolderIsFoundAndANameOutsideItIsNot()
        {
            File.WriteAllText(Path.Combine(K12FilePathConstants.UploadFilePath, "lesson11.txt"), "x");
            var outside = Path.Combine(Path.GetDirectoryName(K12FilePathConstants.UploadFilePath), "outside11.txt");
            File.WriteAllText(outside, "x");

            Send("{\"FileName\":\"lesson11.txt\"}", "09");
            Assert.Equal(Tuple.Create("09", "{\"Result\":\"True\",\"FileName\":\"lesson11.txt\"}"), ReadReply());

            Send("{\"FileName\":\"../outside11.txt\"}", "09");
            Assert.Equal(Tuple.Create("09", "{\"Result\":\"False\",\"FileName\":\"../outside11.txt\"}"), ReadReply());
        }

        [Fact]
        public void AnUploadedPdfIsFoundAndPreRenderedToJpgPages()
        {
            var path = Path.Combine(K12FilePathConstants.UploadFilePath, "deck11.pdf");
            File.WriteAllBytes(path, OnePagePdf());
            var pages = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(path, ""));
            if (Directory.Exists(pages))
                Directory.Delete(pages, true);
            using (var mainForm = new Form())
            {
                mainForm.Show();
                // Subscribed as MainForm subscribes it.
                EventBusManager.Instance.Subscribe((IEventHandler<AskFileExistInfo>)CoursewarePagesManager.Instance);
            }
            try
            {
                Send("{\"FileName\":\"deck11.pdf\"}", "09");
                Assert.Equal(Tuple.Create("09", "{\"Result\":\"True\",\"FileName\":\"deck11.pdf\"}"), ReadReply());

                var progress = ReadReply();
                Assert.Equal("23", progress.Item1);
                Assert.Contains("\"TotalCount\":1,", progress.Item2);
                Assert.Contains("\"CurrentCount\":1,", progress.Item2);
                using (var page = Image.FromFile(Path.Combine(pages, "1.jpg")))
                    Assert.Equal(ImageFormat.Jpeg, page.RawFormat);
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<AskFileExistInfo>)CoursewarePagesManager.Instance);
            }
        }

        [Fact]
        public void AnUploadedWordDocumentIsFoundAndPreRenderedThroughPdfToJpgPages()
        {
            var path = Path.Combine(K12FilePathConstants.UploadFilePath, "notes11.docx");
            File.Delete(path);
            using (var docx = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(docx.CreateEntry("word/document.xml").Open()))
                writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>"
                    + "<w:p><w:r><w:t>one</w:t><w:br w:type=\"page\"/><w:t>two</w:t></w:r></w:p></w:body></w:document>");
            var pages = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(
                Path.Combine(K12FilePathConstants.UploadFilePath, "notes11.pdf"), ".docx"));
            if (Directory.Exists(pages))
                Directory.Delete(pages, true);
            using (var mainForm = new Form())
            {
                mainForm.Show();
                EventBusManager.Instance.Subscribe((IEventHandler<AskFileExistInfo>)CoursewarePagesManager.Instance);
            }
            try
            {
                Send("{\"FileName\":\"notes11.docx\"}", "09");
                Assert.Equal("09", ReadReply().Item1);

                Tuple<string, string> progress;
                do
                {
                    progress = ReadReply();
                    Assert.Equal("23", progress.Item1);
                    Assert.Contains("\"TotalCount\":2,", progress.Item2);
                } while (!progress.Item2.Contains("\"CurrentCount\":2,"));
                Assert.True(File.Exists(Path.Combine(pages, "1.jpg")));
                Assert.True(File.Exists(Path.Combine(pages, "2.jpg")));
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe((IEventHandler<AskFileExistInfo>)CoursewarePagesManager.Instance);
            }
        }

        // A one-page PDF (a filled square) with a correct cross-reference table.
        private static byte[] OnePagePdf()
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Contents 4 0 R >>",
                "<< /Length 27 >>\nstream\n0 0 1 rg 50 50 100 100 re f\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 5\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size 5 /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        [Fact]
        public void OpeningAnUploadedImageAnswers15Once()
        {
            var name = "picture11.png";
            using (var bitmap = new Bitmap(40, 30))
                bitmap.Save(Path.Combine(K12FilePathConstants.UploadFilePath, name), ImageFormat.Png);
            using (var mainForm = new Form())
            {
                mainForm.Show();
                // Made and subscribed as MainForm does; the manager takes the open form as its context.
                var manager = new ImageOperateManager();
                EventBusManager.Instance.Subscribe((IEventHandler<ImageOperate>)manager);
                try
                {
                    Send("{\"cmd\":0,\"types\":0,\"name\":\"" + name + "\",\"fileName\":\"" + name + "\"}", "15");
                    Assert.Equal(Tuple.Create("15", "{\"Result\":\"true\"}"), ReadReply());

                    // FrmImage is not asserted: Mono's Chart (System.Windows.Forms.DataVisualization)
                    // throws NotImplementedException from BeginInit, so FrmImage cannot be made here.
                    // A heartbeat answered next shows that "15" came only once.
                    Send("", "02");
                    Assert.Equal(Tuple.Create("02", ""), ReadReply());
                }
                finally
                {
                    EventBusManager.Instance.Unsubscribe((IEventHandler<ImageOperate>)manager);
                    foreach (var form in Application.OpenForms.OfType<Form>().Where(f => f != mainForm).ToList())
                        form.Dispose();
                }
            }
        }
    }
}
