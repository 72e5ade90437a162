using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Forms.FrmPage.FrmActivate;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using Xunit;

namespace K12SmartLessonForPad.Tests.Menu
{
    /// <summary>
    /// More→Activate under Xvfb: the activation platform (PlatformAddress, on this machine) is
    /// played by a listener that refuses every code. Entering a code on FrmActivate, on the software
    /// or the cloud classroom tab, ends in FrmActivateFail with the platform's refusal, and no
    /// licence is stored.
    /// </summary>
    public class ActivateTests
    {
        const string Refusal = "激活码无效";

        public ActivateTests()
        {
            // ActivateManager takes the first open form as its UI context (MainForm in the program),
            // so it is made while one is open if no test before made it.
            using (var host = new Form())
            {
                host.Show();
                Assert.NotNull(ActivateManager.Instance);
            }
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        static void Click(Control c)
        {
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            var at = (IntPtr)((5 << 16) | 5);
            wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x201, (IntPtr)1, at) });
            wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x202, IntPtr.Zero, at) });
        }

        /// <summary>The platform's peer in this test: every request gets the refusal.</summary>
        static HttpListener Refuser(List<string> seen)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(Address.BaiscAddress + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    using (var reader = new StreamReader(ctx.Request.InputStream))
                        lock (seen) seen.Add(ctx.Request.Url.AbsolutePath + " " + WebUtility.UrlDecode(reader.ReadToEnd()));
                    var body = Encoding.UTF8.GetBytes("{\"IsValid\":false,\"ErrorMsg\":\"" + Refusal + "\",\"status\":403,\"msg\":\"" + Refusal + "\"}");
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            return listener;
        }

        /// <summary>
        /// Opens FrmActivate as the menu item does, picks the tab, enters the code and clicks
        /// 立即激活; gives the text of FrmActivateFail.
        /// </summary>
        static string EnterCode(string tab, string code)
        {
            // The managers take the first open form as their UI context, as MainForm is in the program.
            var host = new Form();
            host.Show();
            string shown = null;
            var steps = 0;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var forms = Application.OpenForms.Cast<Form>().ToList();
                var fail = forms.OfType<FrmActivateFail>().FirstOrDefault();
                var activate = forms.OfType<FrmActivate>().FirstOrDefault();
                if (fail != null && fail.Visible)
                {
                    shown = All(fail).OfType<CtrlActivateFail>().Single().Content;
                    fail.Close();
                }
                else if (activate != null && shown == null && steps == 0)
                {
                    var label = All(activate).FirstOrDefault(c => c.Text == tab && c.Visible);
                    if (label == null) return;
                    Click(label);
                    steps = 1;
                }
                else if (activate != null && shown == null && steps == 1)
                {
                    var input = All(activate).OfType<InputTextbox>().FirstOrDefault(c => c.Visible);
                    if (input == null) return;
                    input.Content = code;
                    Click(All(activate).Single(c => c.Text == "立即激活" && c.Visible));
                    steps = 2;
                }
                else if (activate != null && (shown != null || ++steps > 300))
                {
                    activate.Close();
                }
            };
            try
            {
                timer.Start();
                // The menu item publishes this; ActivateManager opens FrmActivate as a dialog.
                ActivateManager.Instance.EventHandle(new PlatformActivateRequestModel());
            }
            finally
            {
                timer.Dispose();
                host.Dispose();
            }
            return shown;
        }

        [Fact]
        public void CodeEnteredIsRefusedAndNoLicenceIsStored()
        {
            Assert.StartsWith("http://127.0.0.1:", Address.BaiscAddress);
            var before = ActivateManager.Instance.GetActivateInfo();
            // The refusal is recorded where the program keeps its licence files; the record is put back afterwards.
            var record = Path.Combine(Path.GetPathRoot(Application.StartupPath), ".SmartLessonConfig", "server.record");
            var recordBefore = File.Exists(record) ? File.ReadAllBytes(record) : null;
            var seen = new List<string>();
            var listener = Refuser(seen);
            string shown;
            try
            {
                shown = EnterCode("软件激活", "K12-TEST-CODE");
            }
            finally
            {
                listener.Stop();
            }

            var refusal = ActivateManager.Instance.GetServerVaild();
            if (recordBefore == null) File.Delete(record); else File.WriteAllBytes(record, recordBefore);
            Assert.False(refusal.IsVaild);
            Assert.Equal(Refusal, refusal.ErrorMsg);
            Assert.Equal(Refusal, shown);
            Assert.Contains(seen, r => r.StartsWith("/v1/secret/binding macinfo=") && r.Contains("K12-TEST-CODE"));
            var after = ActivateManager.Instance.GetActivateInfo();
            Assert.Equal(before?.ActiveCode, after?.ActiveCode);
            Assert.Equal(before?.ExpirationDate, after?.ExpirationDate);
            Assert.NotEqual("K12-TEST-CODE", after?.ActiveCode);
        }

        [Fact]
        public void ACloudClassroomCodeIsRefusedAndNoCloudLicenceIsStored()
        {
            var before = CloudActivateManager.Instance.GetActivateInfo();
            var record = Path.Combine(Path.GetPathRoot(Application.StartupPath), ".SmartLessonConfig", "server.Cloud.record");
            var recordBefore = File.Exists(record) ? File.ReadAllBytes(record) : null;
            var seen = new List<string>();
            var listener = Refuser(seen);
            string shown;
            try
            {
                shown = EnterCode("云教室激活", "K12-CLOUD-CODE");
            }
            finally
            {
                listener.Stop();
            }

            var refusal = CloudActivateManager.Instance.GetServerVaild();
            if (recordBefore == null) File.Delete(record); else File.WriteAllBytes(record, recordBefore);
            Assert.Equal(Refusal, shown);
            Assert.False(refusal.IsVaild);
            Assert.Contains(seen, r => r.StartsWith("/v1/ccr/binding macinfo=") && r.Contains("K12-CLOUD-CODE"));
            Assert.Equal(before?.ActiveCode, CloudActivateManager.Instance.GetActivateInfo()?.ActiveCode);
        }
    }
}
