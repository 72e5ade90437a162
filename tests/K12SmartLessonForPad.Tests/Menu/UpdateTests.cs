using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Processer;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using Xunit;

namespace K12SmartLessonForPad.Tests.Menu
{
    /// <summary>
    /// More→Update: UpdateManager.CheckUpgrade asks the update service at UpdateServiceAddress (on
    /// this machine). With no service there, or with a service that has no version for it, no
    /// update is started (nothing is published to the pad-version handlers).
    /// </summary>
    public class UpdateTests
    {
        class Seen : IEventHandler<StudentPadVersionInfo>
        {
            public int Count;
            public readonly List<ControlTypes> Types = new List<ControlTypes>();
            public StudentPadVersionInfo EventHandle(StudentPadVersionInfo evt) { lock (Types) { Count++; Types.Add(evt.ControlType); } return evt; }
        }

        /// <summary>An update service at the address, answering each request with answer on a thread of its own.</summary>
        static HttpListener Serve(string address, Action<HttpListenerContext> answer)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(address + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    answer(ctx);
                }
            });
            return listener;
        }

        static void Answer(HttpListenerContext ctx, byte[] body)
        {
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        /// <summary>The service's offer of version 2, downloaded from setup.exe.</summary>
        static byte[] Offer(string address) =>
            Encoding.UTF8.GetBytes("{\"code\":0,\"data\":{\"number\":2,\"mandatory\":0,\"description\":\"new\",\"download\":\"" + address + "/setup.exe\"}}");

        [Fact]
        public void NoServiceOrNoVersionStartsNoUpdate()
        {
            var address = ConfigurationManager.AppSettings["UpdateServiceAddress"];
            Assert.StartsWith("http://127.0.0.1:", address);
            var host = new Form();
            host.Show();
            var seen = new Seen();
            EventBusManager.Instance.Subscribe<StudentPadVersionInfo>(seen);
            var requests = new List<string>();
            HttpListener listener = null;
            try
            {
                UpdateManager.Instance.CheckUpgrade();
                Assert.Equal(0, seen.Count);

                listener = Serve(address.TrimEnd('/'), ctx =>
                {
                    lock (requests) requests.Add(ctx.Request.Url.PathAndQuery);
                    Answer(ctx, Encoding.UTF8.GetBytes("{\"code\":1,\"msg\":\"no version\",\"data\":null}"));
                });
                // The check at start and two from the menu, in a row, to a service that keeps its
                // connections open (two to a host are allowed): each reaches the service.
                for (var i = 0; i < 3; i++)
                    UpdateManager.Instance.CheckUpgrade();
                Assert.Equal(0, seen.Count);
                lock (requests) Assert.Equal(3, requests.Count(r => r.StartsWith("/v1/general/version_last?id=16")));
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe<StudentPadVersionInfo>(seen);
                listener?.Close();
                host.Dispose();
            }
        }

        /// <summary>
        /// The service offers a newer version: FrmUpgrading shows the download's progress and closes
        /// at its end, the installer lands as 智慧课堂.exe in the global upload folder, and the pads'
        /// version handlers are told of it (UpdateAPK).
        /// </summary>
        [Fact]
        public void AnOfferedVersionIsDownloadedIntoTheGlobalUploadFolder()
        {
            var address = ConfigurationManager.AppSettings["UpdateServiceAddress"].TrimEnd('/');
            var installer = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            var host = new Form();
            host.Show();
            var seen = new Seen();
            EventBusManager.Instance.Subscribe<StudentPadVersionInfo>(seen);
            HttpListener listener = null;
            var landed = Path.Combine(K12FilePathConstants.UploadGlobalFilePath, "智慧课堂.exe");
            try
            {
                listener = Serve(address, ctx => Answer(ctx, ctx.Request.Url.AbsolutePath == "/setup.exe" ? installer : Offer(address)));
                UpdateManager.Instance.CheckUpgrade();
                var upgrading = Application.OpenForms.OfType<FrmUpgrading>().Single();
                var tmp = Path.Combine(K12FilePathConstants.UploadGlobalFilePath, "智慧课堂.tmp");
                for (var i = 0; i < 500 && !(seen.Types.Contains(ControlTypes.UpdateAPK) && !File.Exists(tmp) && !upgrading.Visible); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.Equal(new[] { ControlTypes.UpdateSoft, ControlTypes.UpdateAPK }, seen.Types.ToArray());
                Assert.False(upgrading.Visible);
                Assert.False(File.Exists(tmp));
                Assert.Equal(installer, File.ReadAllBytes(landed));
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe<StudentPadVersionInfo>(seen);
                listener?.Close();
                host.Dispose();
                File.Delete(landed);
            }
        }

        class Ended : IEventHandler<PCUpdateInfo>
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public PCUpdateInfo EventHandle(PCUpdateInfo evt) { Done.Set(); return evt; }
        }

        /// <summary>
        /// The connection drops after half of the offered installer: no 智慧课堂.exe lands in the global
        /// upload folder and the pads are not told of an update (no UpdateAPK).
        /// </summary>
        [Fact]
        public void ABrokenDownloadLandsNoInstaller()
        {
            var address = ConfigurationManager.AppSettings["UpdateServiceAddress"].TrimEnd('/');
            var installer = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            var host = new Form();
            host.Show();
            var seen = new Seen();
            var ended = new Ended();
            EventBusManager.Instance.Subscribe<StudentPadVersionInfo>(seen);
            EventBusManager.Instance.Subscribe<PCUpdateInfo>(ended);
            HttpListener listener = null;
            var landed = Path.Combine(K12FilePathConstants.UploadGlobalFilePath, "智慧课堂.exe");
            try
            {
                listener = Serve(address, ctx =>
                {
                    if (ctx.Request.Url.AbsolutePath != "/setup.exe")
                    {
                        Answer(ctx, Offer(address));
                        return;
                    }
                    ctx.Response.ContentLength64 = installer.Length;
                    ctx.Response.OutputStream.Write(installer, 0, installer.Length / 2);
                    ctx.Response.OutputStream.Flush();
                    Thread.Sleep(200);
                    ctx.Response.Abort();
                });
                UpdateManager.Instance.CheckUpgrade();
                for (var i = 0; i < 500 && !ended.Done.IsSet; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.True(ended.Done.IsSet);
                Assert.False(File.Exists(landed));
                Assert.DoesNotContain(ControlTypes.UpdateAPK, seen.Types);
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe<StudentPadVersionInfo>(seen);
                EventBusManager.Instance.Unsubscribe<PCUpdateInfo>(ended);
                listener?.Close();
                foreach (var f in Application.OpenForms.OfType<FrmUpgrading>().ToList()) f.Close();
                host.Dispose();
                File.Delete(landed);
                File.Delete(Path.Combine(K12FilePathConstants.UploadGlobalFilePath, "智慧课堂.tmp"));
            }
        }
    }
}
