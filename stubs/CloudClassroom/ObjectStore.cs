// Stand-in for the cloud's object storage (Aliyun OSS, a host), serving what the OssClient stand-in
// in stubs/Aliyun.OSS asks for: PUT <endpoint>/<bucket>/<key> stores the body in <folder>/<bucket>/<key>,
// GET gives it back (404 when there is none). It listens on loopback only.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace K12CloudClassroom.StandIn
{
    public class ObjectStore : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;

        public ObjectStore(int port, string folder)
        {
            _folder = folder;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>The stored object's file, or null when the path is not /bucket/key.</summary>
        public string PathOf(string bucket, string key)
        {
            var names = new[] { bucket, key };
            if (names.Any(p => string.IsNullOrEmpty(p) || p != Path.GetFileName(p) || p == ".." || p == "."))
                return null;
            return Path.Combine(_folder, bucket, key);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    var parts = context.Request.Url.AbsolutePath.Split('/').Skip(1).Select(Uri.UnescapeDataString).ToArray();
                    var path = parts.Length == 2 ? PathOf(parts[0], parts[1]) : null;
                    if (path == null)
                        context.Response.StatusCode = 400;
                    else if (context.Request.HttpMethod == "PUT")
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (var file = File.Create(path))
                            context.Request.InputStream.CopyTo(file);
                    }
                    else if (context.Request.HttpMethod == "GET" && File.Exists(path))
                    {
                        using (var file = File.OpenRead(path))
                            file.CopyTo(context.Response.OutputStream);
                    }
                    else
                        context.Response.StatusCode = 404;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }
    }
}
