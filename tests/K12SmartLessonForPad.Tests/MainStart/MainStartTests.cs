using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.UserControls;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonForPad.Tests.MainStart
{
    /// <summary>
    /// The program's start in an application domain of its own whose folder is a temp copy of the
    /// test output: the program's config with free ports and the base station's stand-in set
    /// (AnswerAdapterDevice), and Config/CustomerSetting.xml with the
    /// loopback card saved, a class name, and the Intel media SDK and activation notices turned
    /// off as a user turns them off. Bootstrap's steps run as Program runs them, except the
    /// nginx ones (BootNginx and the window's close end every process named nginx on the machine).
    /// </summary>
    public class MainStartTests : IDisposable
    {
        private const string ClassName = "Class 8";
        private readonly string _app;
        private AppDomain _domain;
        private Program _program;
        private readonly int _commandPort, _httpPort, _udpPort, _mailPort;
        private readonly UdpClient _discovery;

        /// <summary>
        /// The program inside its domain.
        /// </summary>
        public class Program : MarshalByRefObject
        {
            private MainForm _form;
            private readonly List<string> _seen = new List<string>();
            private DialogResult _answer = DialogResult.Cancel;

            public bool Start()
            {
                var program = typeof(MainForm).Assembly.GetType("K12SmartLessonForPad.Forms.Program");
                foreach (var step in new[] { "StartDBMigration", "RegisterEventBus" })
                    program.GetMethod(step, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                K12SoftwareEnvironmentSetHelper.EnvironmentSet();
                var shown = new ManualResetEventSlim();
                var ui = new Thread(() =>
                {
                    _form = new MainForm();
                    _form.Shown += (s, e) => shown.Set();
                    // The start's modal notices that no setting turns off (the firewall rules fail
                    // without Windows' firewall, no nginx runs) are closed as a user closes them;
                    // a dialog of the menu (Menu) gets the answer asked for. Each is noted by its
                    // type and header, and its version where it shows one. The loading screen
                    // closes itself.
                    var user = new System.Windows.Forms.Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is FrmLoading)).ToList())
                        {
                            lock (_seen) _seen.Add(f.GetType().Name + " " + f.Controls.Find("lbHeader", true).FirstOrDefault()?.Text
                                + (f.Controls.Find("lbVersion", true).FirstOrDefault() is Control version ? " " + version.Text : ""));
                            f.DialogResult = _answer;
                            f.Close();
                        }
                    };
                    user.Start();
                    Application.Run(_form);
                }) { IsBackground = true };
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                return shown.Wait(60000);
            }

            /// <summary>
            /// The types of the program's open windows.
            /// </summary>
            public string[] Windows()
            {
                return (string[])_form.Invoke((Func<string[]>)(() => Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name).ToArray()));
            }

            /// <summary>
            /// Picks an item of the window's More menu as a user does (the popup MainForm wires)
            /// and answers its dialogs; gives the dialogs shown.
            /// </summary>
            public string[] Menu(MorePopupList.OperationEnum item, DialogResult answer)
            {
                _answer = answer;
                lock (_seen) _seen.Clear();
                _form.Invoke((Action)(() =>
                {
                    typeof(MainForm).GetMethod("btn_FrmMore_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, new object[] { null, EventArgs.Empty });
                    var popup = (MorePopupList)typeof(MainForm).GetField("_morePopupForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
                    var panel = (global::DSkin.Controls.DSkinPanel)typeof(MorePopupList).GetField("dSkinPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
                    var label = ((global::DSkin.DirectUI.DuiListBox)panel.DUIControls[0]).Items.Cast<global::DSkin.DirectUI.DuiBaseControl>().Single(l => Equals(l.Tag, item));
                    typeof(MorePopupList).GetMethod("Item_MouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup, new object[] { label, null });
                }));
                _answer = DialogResult.Cancel;
                lock (_seen) return _seen.ToArray();
            }

            public string StartupPath => Application.StartupPath;

            /// <summary>
            /// The modal dialogs closed since the start or the last Menu.
            /// </summary>
            public string[] Dialogs()
            {
                lock (_seen) return _seen.ToArray();
            }

            public bool Closed => _form.IsDisposed;

            /// <summary>
            /// The program's TLS connections accept the certificate of the test's mail server.
            /// </summary>
            public void Trust(string thumbprint)
            {
                ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None || certificate.GetCertHashString() == thumbprint;
            }

            public void Stop()
            {
                if (_form.IsDisposed)
                    return;
                _form.Invoke((Action)(() =>
                {
                    foreach (var name in new[] { "_webServer", "_socketServer", "_writingPadBroadcastSender" })
                    {
                        var server = typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
                        server?.GetType().GetMethod("Stop", Type.EmptyTypes).Invoke(server, null);
                    }
                    _form.Dispose();
                    Application.ExitThread();
                }));
            }
        }

        private static int FreePort()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        public MainStartTests()
        {
            var shipped = AppDomain.CurrentDomain.BaseDirectory;
            _app = Path.Combine(Path.GetTempPath(), "k12main-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var to = Path.Combine(_app, file.Substring(shipped.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            _commandPort = FreePort();
            _httpPort = FreePort();
            _mailPort = FreePort();
            _discovery = new UdpClient(new IPEndPoint(IPAddress.Any, 0)) { EnableBroadcast = true };
            _discovery.Client.ReceiveTimeout = 10000;
            _udpPort = ((IPEndPoint)_discovery.Client.LocalEndPoint).Port;

            // The program's own config, on free ports.
            var config = XDocument.Load(Path.Combine(shipped, "K12SmartLessonForPad.Forms.exe.config"));
            config.Root.Descendants("server").Single(s => (string)s.Attribute("name") == "mySocketServer").SetAttributeValue("port", _commandPort);
            config.Root.Element("appSettings").Add(
                new XElement("add", new XAttribute("key", "HttpServerPort"), new XAttribute("value", _httpPort)),
                new XElement("add", new XAttribute("key", "MailServerPort"), new XAttribute("value", _mailPort)),
                new XElement("add", new XAttribute("key", "UDP-Broadcast-Port"), new XAttribute("value", _udpPort)),
                new XElement("add", new XAttribute("key", "UDP-MultiScreen-Broadcast-Port"), new XAttribute("value", FreePort())),
                new XElement("add", new XAttribute("key", "AnswerAdapterDevice"), new XAttribute("value", "K12BaseStation.StandIn.BaseStationStream, K12BaseStation.StandIn")),
                new XElement("add", new XAttribute("key", "AnswerAdapterDevicePort"), new XAttribute("value", FreePort())));
            config.Save(Path.Combine(_app, "K12SmartLessonForPad.Forms.exe.config"));

            var loopback = NetworkInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            new XElement("config",
                new XElement("SelectedNetworkInterfaceInfoId", new XAttribute("ID", loopback.Id)),
                new XElement("ClassName", new XAttribute("Name", ClassName)),
                new XElement("Boradcast", new XAttribute("Ignore", "True")),
                new XElement("Activate", new XAttribute("NeedNofity", "False"))).Save(Path.Combine(_app, "Config", "CustomerSetting.xml"));

            Launch();
        }

        /// <summary>
        /// Starts the program in a new domain on the temp folder.
        /// </summary>
        private void Launch()
        {
            var setup = new AppDomainSetup { ApplicationBase = _app, ConfigurationFile = Path.Combine(_app, "K12SmartLessonForPad.Forms.exe.config") };
            _domain = AppDomain.CreateDomain("main-start", null, setup);
            _program = (Program)_domain.CreateInstanceAndUnwrap(typeof(Program).Assembly.FullName, typeof(Program).FullName);
            Assert.True(_program.Start());
        }

        internal Program Main => _program;
        internal AppDomain Domain => _domain;
        internal int CommandPort => _commandPort;
        internal int HttpPort => _httpPort;
        internal int MailPort => _mailPort;

        public void Dispose()
        {
            try
            {
                _program.Stop();
            }
            finally
            {
                _discovery.Close();
                AppDomain.Unload(_domain);
                Directory.Delete(_app, true);
            }
        }

        internal static TcpClient Pad(int port)
        {
            var pad = new TcpClient { NoDelay = true, ReceiveTimeout = 5000 };
            pad.Connect(IPAddress.Loopback, port);
            return pad;
        }

        private static byte[] ReadBytes(NetworkStream stream, int count)
        {
            var data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = stream.Read(data, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
            }
            return data;
        }

        internal static void Send(TcpClient pad, string key, string json)
        {
            var package = PackageHelper.MessageToBytes(json, key);
            pad.GetStream().Write(package, 0, package.Length);
        }

        /// <summary>
        /// The replies ("key body") a pad reads until one with the key asked for has come, or none
        /// comes for the socket's receive timeout.
        /// </summary>
        internal static List<string> ReadReplies(TcpClient pad, string until = null)
        {
            var replies = new List<string>();
            try
            {
                while (until == null || !replies.Any(r => r.StartsWith(until + " ")))
                {
                    var header = ReadBytes(pad.GetStream(), 14);
                    replies.Add(Encoding.UTF8.GetString(header, 0, 2) + " " + Encoding.UTF8.GetString(ReadBytes(pad.GetStream(), BitConverter.ToInt32(header, 2))));
                }
            }
            catch (IOException)
            {
            }
            return replies;
        }

        [Fact]
        public void TheStartedProgramAnswersAHeartbeatAndAnUploadRequestAndBroadcastsItsPortAndClassNameOnLoopback()
        {
            using (var pad = Pad(_commandPort))
            {
                var heartbeat = PackageHelper.MessageToBytes("", "02");
                pad.GetStream().Write(heartbeat, 0, heartbeat.Length);
                var header = ReadBytes(pad.GetStream(), 14);
                Assert.Equal("02", Encoding.UTF8.GetString(header, 0, 2));
            }

            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _httpPort + "/");
            request.Proxy = null;
            request.Timeout = 5000;
            var e = Assert.Throws<WebException>(() => request.GetResponse().Close());
            // The web server takes uploads only, and says so to a GET.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, ((HttpWebResponse)e.Response).StatusCode);

            var from = new IPEndPoint(IPAddress.Any, 0);
            var datagram = JObject.Parse(Encoding.UTF8.GetString(_discovery.Receive(ref from)));
            Assert.Equal(IPAddress.Loopback, from.Address);
            Assert.Equal(_commandPort, (int)datagram["Port"]);
            Assert.Equal(ClassName, (string)datagram["Name"]);
        }

        /// <summary>
        /// Another program holds the command port when the program starts again: it runs without
        /// its command server. The saved card is selected as at every start, the start goes on to
        /// its notices, no QR code is made of the missing server and none fails, and the window
        /// and the web server stay up.
        /// </summary>
        [Fact]
        public void WithTheCommandPortTakenTheProgramStartsWithoutItsCommandServer()
        {
            _program.Stop();
            AppDomain.Unload(_domain);
            var other = new TcpListener(IPAddress.Any, _commandPort);
            other.Start();
            try
            {
                Launch();
                // The start goes on past the selection to its notices.
                Assert.Contains("FrmMessageBox 配置防火墙策略失败", _program.Dialogs());
                Assert.False(_program.Closed);
                Assert.Contains("MainForm", _program.Windows());
                var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _httpPort + "/");
                request.Proxy = null;
                request.Timeout = 5000;
                var e = Assert.Throws<WebException>(() => request.GetResponse().Close());
                Assert.Equal(HttpStatusCode.MethodNotAllowed, ((HttpWebResponse)e.Response).StatusCode);
                foreach (var log in Directory.GetFiles(Path.Combine(_app, "Logs")))
                    using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        Assert.DoesNotContain("生成二维码失败", reader.ReadToEnd());
            }
            finally
            {
                other.Stop();
            }
        }

        /// <summary>
        /// The started program opens the base station (its font ships beside it), and
        /// "60" cmd 1 tells a teacher so.
        /// </summary>
        [Fact]
        public void TheStartedProgramOpensTheBaseStation()
        {
            using (var teacher = Pad(_commandPort))
            {
                teacher.ReceiveTimeout = 30000;
                Send(teacher, "01", "{\"Type\":\"T\",\"Kid\":\"t1\",\"Name\":\"Wang\",\"ClassId\":3,\"ClassName\":\"Class 8\"}");
                ReadReplies(teacher, "00");
                Send(teacher, "60", "{\"cmd\":1}");
                Send(teacher, "02", "");
                var status = ReadReplies(teacher, "02").Where(r => r.StartsWith("60 ")).Select(r => JObject.Parse(r.Substring(3))).Single(r => (int)r["cmd"] == 1);
                Assert.True((bool)status["data"]["BaseStatus"]);
            }
        }

        /// <summary>
        /// "01" in the started program: the store that the start migrated answers through the bus
        /// that RegisterEventBus.xml set up. A teacher gets the config ("00") and the class bar
        /// opens; a student of the roster gets "01" with the group and is stored under the
        /// teacher; one outside the roster gets no answer and is not stored.
        /// </summary>
        [Fact]
        public void PadsLogInThroughTheStoreOfTheStartedProgram()
        {
            using (var teacher = Pad(_commandPort))
            using (var student = Pad(_commandPort))
            using (var stranger = Pad(_commandPort))
            {
                teacher.ReceiveTimeout = 30000;
                Send(teacher, "01", "{\"Type\":\"T\",\"Kid\":\"t1\",\"Name\":\"Wang\",\"ClassId\":3,\"ClassName\":\"Class 8\"}");
                Assert.Equal("00 {\"data\":{\"DocumentToolPanelDisplayStatus\":false},\"cmd\":1}", ReadReplies(teacher, "00").First());
                Send(teacher, "03", "{\"cmd\":1,\"data\":{\"Students\":[{\"Kid\":\"s1\",\"Name\":\"Li\"}]}}");
                ReadReplies(teacher, "04");

                student.ReceiveTimeout = 30000;
                Send(student, "01", "{\"Type\":\"S\",\"Kid\":\"s1\",\"Name\":\"Li\",\"ClassId\":3}");
                Assert.Equal("01 {\"Result\":\"Sucess\",\"GroupNo\":\"0\"}", ReadReplies(student, "01").Last());
                Send(stranger, "01", "{\"Type\":\"S\",\"Kid\":\"s9\",\"Name\":\"Zhao\",\"ClassId\":3}");
                Assert.DoesNotContain(ReadReplies(stranger), r => r.StartsWith("01 "));
                Assert.Contains("FrmClassAttend", _program.Windows());
            }
            using (var store = new SQLiteConnection("Data Source=" + Path.Combine(_app, "db", "SmartLessonForPad.db")))
            {
                store.Open();
                Assert.Equal("t1 Wang", new SQLiteCommand("SELECT Kid || ' ' || TeacherName FROM tbTeacher", store).ExecuteScalar());
                Assert.Equal("s1 Li t1", new SQLiteCommand("SELECT group_concat(StudentKid || ' ' || StudentName || ' ' || TeacherKid) FROM tbStudent", store).ExecuteScalar());
            }
            SQLiteConnection.ClearAllPools();
        }
    }
}
