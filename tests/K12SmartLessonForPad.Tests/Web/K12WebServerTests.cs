using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.WebServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.Web
{
    /// <summary>
    /// The pads' uploads to the web server MainForm starts (HttpServerPort), on 127.0.0.1 and a
    /// free port, into the upload folder of a teacher set for the test.
    /// </summary>
    public class K12WebServerTests : IDisposable
    {
        readonly string teacherKid = CacheDataFactory.TeacherKid;
        readonly int port;
        readonly K12WebServer server;
        readonly BlockingCollection<string> completed = new BlockingCollection<string>();

        public K12WebServerTests()
        {
            CacheDataFactory.TeacherKid = "web" + Guid.NewGuid().ToString("N");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new K12WebServer(port);
            server.OnHttpRequestCompleted += completed.Add;
            Assert.True(server.Start());
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(Path.GetDirectoryName(K12FilePathConstants.UploadFilePath), true);
            CacheDataFactory.TeacherKid = teacherKid;
        }

        [Fact]
        public void MultipartUploadLandsInTheUploadFolderAndIsAnnounced()
        {
            // Bytes that begin like the part boundary ("\r\n--" and dashes) stay in the file.
            var content = Encoding.UTF8.GetBytes("第一页\r\n------------------not the end\r\n--\r\n-").Concat(Enumerable.Range(0, 70000).Select(i => (byte)(i * 7))).ToArray();
            var local = Path.Combine(Path.GetTempPath(), "教案 1.docx");
            File.WriteAllBytes(local, content);
            byte[] reply;
            using (var client = new WebClient())
            {
                reply = client.UploadFile("http://127.0.0.1:" + port + "/", "POST", local);
            }
            File.Delete(local);

            var json = JObject.Parse(Encoding.UTF8.GetString(reply));
            Assert.Equal(0, (int)json["Result"]);
            Assert.Equal("教案 1.docx", (string)json["Files"][0]["FileName"]);
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(K12FilePathConstants.UploadFilePath, "教案 1.docx")));
            Assert.True(completed.TryTake(out var announced, 5000));
            Assert.Equal("教案 1.docx", announced);
        }

        [Fact]
        public void UploadNamedWithFoldersStaysInTheUploadFolder()
        {
            using (var client = new WebClient())
            {
                client.UploadData("http://127.0.0.1:" + port + "/?fileName=" + Uri.EscapeDataString(@"..\..\a.pdf"), "PUT", new byte[] { 1, 2, 3 });
            }

            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(K12FilePathConstants.UploadFilePath, "a.pdf")));
            Assert.False(File.Exists(Path.Combine(K12FilePathConstants.UploadFilePath, "..", "..", "a.pdf")));
            Assert.True(completed.TryTake(out var announced, 5000));
            Assert.Equal("a.pdf", announced);
        }
    }
}
