using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace K12SmartLessonForPad.WebServer
{
    /// <summary>
    /// Web服务: the pads upload files here (POST or PUT) into the teacher's upload folder, from
    /// which nginx serves them. A multipart/form-data body may carry several files, each under the
    /// name its part gives; any other body is one file named by the query value fileName or the
    /// last segment of the path. Each stored file is announced by OnHttpRequestCompleted with its
    /// name inside the upload folder, and the reply lists the stored names with their links.
    /// </summary>
    public class K12WebServer
    {
        private readonly int _port;
        private HttpListener _listener;

        /// <summary>
        /// Raised on a pool thread after each uploaded file is stored; carries its file name.
        /// </summary>
        public event Action<string> OnHttpRequestCompleted;

        public K12WebServer(int port)
        {
            _port = port;
        }

        /// <summary>
        /// Listens on the port on every address; false (and logged) when it cannot.
        /// </summary>
        public bool Start()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + _port + "/");
            try
            {
                listener.Start();
            }
            catch (HttpListenerException e)
            {
                LoggerManager.LogInstance.Error("Web服务启动失败,端口:" + _port, e);
                return false;
            }
            _listener = listener;
            new Thread(() => Listen(listener)) { IsBackground = true, Name = "K12WebServer" }.Start();
            return true;
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Close();
            }
        }

        private void Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                if (request.HttpMethod != "POST" && request.HttpMethod != "PUT")
                {
                    Reply(response, 405, new { Result = ResultType.Fail, Message = "Only POST or PUT uploads" });
                    return;
                }
                var stored = new List<string>();
                var contentType = request.ContentType ?? string.Empty;
                var boundary = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
                if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundary.Success)
                {
                    ReadMultipart(request.InputStream, boundary.Groups[1].Value, stored);
                }
                else
                {
                    var name = request.QueryString["fileName"];
                    if (string.IsNullOrEmpty(name))
                    {
                        name = Uri.UnescapeDataString(request.Url.Segments[request.Url.Segments.Length - 1]);
                    }
                    var length = request.ContentLength64;
                    var fileName = Save(name, request.InputStream, written => length < 0 || written == length);
                    if (fileName != null)
                    {
                        stored.Add(fileName);
                    }
                }
                if (stored.Count == 0)
                {
                    Reply(response, 400, new { Result = ResultType.Fail, Message = "No file stored" });
                    return;
                }
                var files = new List<object>();
                foreach (var fileName in stored)
                {
                    files.Add(new { FileName = fileName, Url = K12FilePathConstants.GetFileUrlAddress(fileName, FileNames.UploadFiles) });
                }
                Reply(response, 200, new { Result = ResultType.Success, Files = files });
                foreach (var fileName in stored)
                {
                    OnHttpRequestCompleted?.Invoke(fileName);
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("Web服务处理请求失败:" + request.Url, e);
                try
                {
                    Reply(response, 500, new { Result = ResultType.Fail, Message = e.Message });
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Reply(HttpListenerResponse response, int status, object body)
        {
            var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        /// <summary>
        /// Stores each part that names a file; other form fields are skipped.
        /// </summary>
        private static void ReadMultipart(Stream body, string boundary, List<string> stored)
        {
            var input = new BufferedStream(body);
            var delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            // The first boundary has no line break before it.
            if (!CopyUntil(input, Encoding.ASCII.GetBytes("--" + boundary), null))
            {
                return;
            }
            while (true)
            {
                // "--" after a boundary ends the body; a line break starts the next part.
                if (input.ReadByte() == '-' || input.ReadByte() < 0)
                {
                    return;
                }
                var headers = new MemoryStream();
                if (!CopyUntil(input, Encoding.ASCII.GetBytes("\r\n\r\n"), headers))
                {
                    return;
                }
                var disposition = Regex.Match(Encoding.UTF8.GetString(headers.ToArray()), "filename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                var part = new PartStream(input, delimiter);
                var fileName = disposition.Success ? Save(disposition.Groups[1].Value, part, written => part.Ended) : null;
                // Form fields, and whatever a part left unread, are skipped.
                part.CopyTo(Stream.Null);
                if (fileName != null)
                {
                    stored.Add(fileName);
                }
                if (!part.Ended)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the stream to the upload folder under the given name without its directories
        /// (a name like "..\a.doc" lands as "a.doc"); a file of that name is replaced. Null when
        /// no name is left, or when the body broke off (complete, given the bytes read, says
        /// false) and nothing is kept.
        /// </summary>
        private static string Save(string name, Stream content, Func<long, bool> complete)
        {
            var fileName = Path.GetFileName((name ?? string.Empty).Replace('\\', '/').Trim());
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            var folder = K12FilePathConstants.UploadFilePath;
            var target = Path.Combine(folder, fileName);
            // Written beside the target first, so nobody reads a half-written file under its name.
            var temp = Path.Combine(folder, fileName + ".uploading");
            long written;
            using (var file = File.Create(temp))
            {
                content.CopyTo(file);
                written = file.Length;
            }
            if (!complete(written))
            {
                File.Delete(temp);
                return null;
            }
            if (File.Exists(target))
            {
                File.Delete(target);
            }
            File.Move(temp, target);
            LoggerManager.LogInstance.InfoFormat("上传文件:{0}", target);
            return fileName;
        }

        /// <summary>
        /// Copies the input to the output (when given) up to the delimiter, which is read but not
        /// copied; false when the input ends first.
        /// </summary>
        private static bool CopyUntil(Stream input, byte[] delimiter, Stream output)
        {
            var part = new PartStream(input, delimiter);
            part.CopyTo(output ?? Stream.Null);
            return part.Ended;
        }

        /// <summary>
        /// Reads the input up to a delimiter (Knuth-Morris-Pratt over single bytes), leaving the
        /// input just after it.
        /// </summary>
        private class PartStream : Stream
        {
            private readonly Stream _input;
            private readonly byte[] _delimiter;
            private readonly int[] _fallback;
            // Bytes read that turned out not to be the delimiter, waiting to be handed out.
            private readonly Queue<byte> _pending = new Queue<byte>();
            private int _matched;
            private bool _done;

            public bool Ended { get; private set; }

            public PartStream(Stream input, byte[] delimiter)
            {
                _input = input;
                _delimiter = delimiter;
                _fallback = new int[delimiter.Length];
                for (int i = 1, k = 0; i < delimiter.Length; i++)
                {
                    while (k > 0 && delimiter[i] != delimiter[k]) k = _fallback[k - 1];
                    if (delimiter[i] == delimiter[k]) k++;
                    _fallback[i] = k;
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int written = 0;
                while (written < count)
                {
                    if (_pending.Count > 0)
                    {
                        buffer[offset + written++] = _pending.Dequeue();
                        continue;
                    }
                    if (_done)
                    {
                        break;
                    }
                    int b = _input.ReadByte();
                    if (b < 0)
                    {
                        _done = true;
                        for (int i = 0; i < _matched; i++) _pending.Enqueue(_delimiter[i]);
                        continue;
                    }
                    while (_matched > 0 && b != _delimiter[_matched])
                    {
                        int keep = _fallback[_matched - 1];
                        for (int i = 0; i < _matched - keep; i++) _pending.Enqueue(_delimiter[i]);
                        _matched = keep;
                    }
                    if (b != _delimiter[_matched])
                    {
                        _pending.Enqueue((byte)b);
                    }
                    else if (++_matched == _delimiter.Length)
                    {
                        Ended = true;
                        _done = true;
                    }
                }
                return written;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
