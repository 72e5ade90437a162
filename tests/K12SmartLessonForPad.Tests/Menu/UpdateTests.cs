using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Models;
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
            public StudentPadVersionInfo EventHandle(StudentPadVersionInfo evt) { Count++; return evt; }
        }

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
            var listener = new HttpListener();
            try
            {
                UpdateManager.Instance.CheckUpgrade();
                Assert.Equal(0, seen.Count);

                listener.Prefixes.Add(address.TrimEnd('/') + "/");
                listener.Start();
                Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    lock (requests) requests.Add(ctx.Request.Url.PathAndQuery);
                    var body = Encoding.UTF8.GetBytes("{\"code\":1,\"msg\":\"no version\",\"data\":null}");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                });
                UpdateManager.Instance.CheckUpgrade();
                Assert.Equal(0, seen.Count);
                lock (requests) Assert.Contains(requests, r => r.StartsWith("/v1/general/version_last?id=16"));
            }
            finally
            {
                EventBusManager.Instance.Unsubscribe<StudentPadVersionInfo>(seen);
                listener.Close();
                host.Dispose();
            }
        }
    }
}
