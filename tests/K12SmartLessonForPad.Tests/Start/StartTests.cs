using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Forms.Utility;
using Xunit;

namespace K12SmartLessonForPad.Tests.Start
{
    /// <summary>
    /// The steps of Program.Bootstrap before the main window, each as Program runs it.
    /// </summary>
    public class StartTests
    {
        private static HttpStatusCode? Get(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = null;
            request.Timeout = 2000;
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse()) return response.StatusCode;
            }
            catch (WebException e) when (e.Response != null)
            {
                return ((HttpWebResponse)e.Response).StatusCode;
            }
            catch (WebException)
            {
                return null;
            }
        }

        [Fact]
        public void NginxStartsFromTheProgramFolderServesTheUploadsAndKillNgixStopsIt()
        {
            // The program folder's nginx.exe and nginx folder, listening on a free loopback port.
            var app = Path.Combine(Path.GetTempPath(), "k12app-" + Guid.NewGuid().ToString("N"));
            var shipped = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(app, "nginx", "conf"));
            foreach (var file in new[] { "nginx.exe", "nginx/nginx.exe", "nginx/conf/nginx.conf" })
                File.Copy(Path.Combine(shipped, file), Path.Combine(app, file));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var conf = Path.Combine(app, "nginx/conf/nginx.conf");
            File.WriteAllText(conf, File.ReadAllText(conf).Replace("listen " + NginxConfig.NginxPort + ";", "listen 127.0.0.1:" + port + ";"));
            var url = "http://127.0.0.1:" + port + "/T1/UploadFiles/a.txt";

            var cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(app);
            try
            {
                K12SoftwareEnvironmentSetHelper.EnvironmentSet();
                Directory.CreateDirectory(Path.Combine(NginxConfig.BasicFileFolder, "T1", "UploadFiles"));
                File.WriteAllText(Path.Combine(NginxConfig.BasicFileFolder, "T1", "UploadFiles", "a.txt"), "lesson");
                // As Program.BootNginx starts it.
                ProcessHelper.KillNgix();
                var startInfo = new ProcessStartInfo("nginx.exe") { WindowStyle = ProcessWindowStyle.Hidden, WorkingDirectory = NginxConfig.NginxExeFileFloder };
                new Process { StartInfo = startInfo }.Start();

                var deadline = DateTime.Now.AddSeconds(10);
                while (Get(url) != HttpStatusCode.OK && DateTime.Now < deadline) Thread.Sleep(200);
                Assert.Equal(HttpStatusCode.OK, Get(url));
                Assert.Equal("lesson", new WebClient { Proxy = null }.DownloadString(url));

                ProcessHelper.KillNgix();
                deadline = DateTime.Now.AddSeconds(5);
                while (Get(url) != null && DateTime.Now < deadline) Thread.Sleep(200);
                Assert.Null(Get(url));
            }
            finally
            {
                ProcessHelper.KillNgix();
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(app, true);
            }
        }
    }
}
