using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.UserControls;
using K12SmartLessonForPad.Tests.MainStart;
using Xunit;

namespace K12SmartLessonForPad.Tests.Menu
{
    /// <summary>
    /// The main window's More menu, picked as MainForm wires it, in the program started as
    /// MainStartTests starts it: MailError mails the zipped log folder to the mail server of the
    /// settings (MailServerAddress/MailServerPort, on this machine) three times a day and then
    /// refuses (a failed send is not counted); About opens FrmAboutUs with the shipped version;
    /// Exit asks first, and confirmed closes the window and stops its servers.
    /// </summary>
    public class MainMenuTests : IDisposable
    {
        private readonly MainStartTests _main = new MainStartTests();

        public void Dispose() => _main.Dispose();

        /// <summary>
        /// The mail server in this test: takes STARTTLS (the program sends over TLS) with the
        /// certificate mail.pfx and records each mail it is given.
        /// </summary>
        private sealed class MailServer : IDisposable
        {
            private readonly TcpListener _listener;
            public readonly X509Certificate2 Certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Menu", "mail.pfx"), "");
            public readonly List<string> Mails = new List<string>();

            public MailServer(int port)
            {
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
                Task.Run(() =>
                {
                    while (true)
                    {
                        TcpClient client;
                        try { client = _listener.AcceptTcpClient(); } catch (SocketException) { return; } catch (ObjectDisposedException) { return; }
                        using (client)
                            try { Talk(client.GetStream()); } catch (IOException) { }
                    }
                });
            }

            private void Talk(Stream stream)
            {
                var reader = new StreamReader(stream);
                var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("220 127.0.0.1");
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    var verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "EHLO")
                        writer.Write("250-127.0.0.1\r\n250 STARTTLS\r\n");
                    else if (verb == "STARTTLS")
                    {
                        writer.WriteLine("220 ready");
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(Certificate);
                        reader = new StreamReader(tls);
                        writer = new StreamWriter(tls) { AutoFlush = true, NewLine = "\r\n" };
                    }
                    else if (verb == "DATA")
                    {
                        writer.WriteLine("354 end with .");
                        var mail = new StringBuilder();
                        for (string data; (data = reader.ReadLine()) != ".";)
                            mail.Append(data).Append("\r\n");
                        lock (Mails) Mails.Add(mail.ToString());
                        writer.WriteLine("250 ok");
                    }
                    else if (verb == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        return;
                    }
                    else
                        writer.WriteLine("250 ok");
                }
            }

            public void Dispose() => _listener.Stop();
        }

        [Fact]
        public void TheErrorLogIsMailedThreeTimesADayAndTheFourthSendIsRefused()
        {
            // The program keeps its logs and its count of sends beside the exe (Application.StartupPath).
            var startup = _main.Main.StartupPath;
            var logs = Path.Combine(startup, "Logs");
            var record = Path.Combine(startup, "Record", "EmailSend");
            var recordBefore = File.Exists(record) ? File.ReadAllBytes(record) : null;
            var recordMade = !Directory.Exists(Path.GetDirectoryName(record));
            var logsMade = !Directory.Exists(logs);
            var log = Path.Combine(logs, "menu-mail-test.log");
            Directory.CreateDirectory(logs);
            File.WriteAllText(log, "a line of the log");
            if (recordBefore != null) File.Delete(record);
            try
            {
                // With no mail server the send fails, and is not counted; once the server is up the next is sent.
                Assert.Equal(new[] { "FrmMessageBox 日志发送失败" }, _main.Main.Menu(MorePopupList.OperationEnum.MailError, DialogResult.OK));
                using (var server = new MailServer(_main.MailPort))
                {
                    _main.Main.Trust(server.Certificate.GetCertHashString());
                    var shown = Enumerable.Range(0, 4).SelectMany(i => _main.Main.Menu(MorePopupList.OperationEnum.MailError, DialogResult.OK)).ToList();

                    Assert.Equal(new[] { "日志发送成功", "日志发送成功", "日志发送成功", "日志发送次数超过限制" }, shown.Select(s => s.Substring("FrmSmallMessageBox ".Length)));
                    Assert.Equal(3, server.Mails.Count);
                    var attachment = server.Mails[0].Substring(server.Mails[0].IndexOf("filename=Logs.rar"));
                    attachment = attachment.Substring(attachment.IndexOf("\r\n\r\n") + 4);
                    var zip = Convert.FromBase64String(attachment.Substring(0, attachment.IndexOf("--")).Replace("\r\n", ""));
                    Assert.Contains("menu-mail-test.log", Encoding.UTF8.GetString(zip));
                }
            }
            finally
            {
                File.Delete(log);
                if (logsMade) Directory.Delete(logs, true);
                if (recordMade) Directory.Delete(Path.GetDirectoryName(record), true);
                else if (recordBefore == null) File.Delete(record); else File.WriteAllBytes(record, recordBefore);
            }
        }

        [Fact]
        public void AboutOpensItsScreenAndExitAsksThenStopsTheServers()
        {
            Assert.Equal(new[] { "FrmAboutUs 关于我们 版本号：1" }, _main.Main.Menu(MorePopupList.OperationEnum.About, DialogResult.Cancel));

            Assert.Equal(new[] { "FrmMessageBox 确认要关闭软件吗?" }, _main.Main.Menu(MorePopupList.OperationEnum.Exit, DialogResult.Cancel));
            Assert.False(_main.Main.Closed);

            // Exit ends every process named nginx on the machine (ProcessHelper.KillNgix): while
            // another nginx runs here (the program tried by hand), the confirmed Exit is not tried.
            if (Process.GetProcessesByName("nginx").Length > 0)
                return;
            Assert.Equal(new[] { "FrmMessageBox 确认要关闭软件吗?" }, _main.Main.Menu(MorePopupList.OperationEnum.Exit, DialogResult.OK));
            Assert.True(_main.Main.Closed);
            Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, _main.CommandPort));
            Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, _main.HttpPort));
        }
    }
}
