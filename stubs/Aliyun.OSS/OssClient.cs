// Stand-in for the Aliyun OSS SDK (namespace Aliyun.OSS, not served): written from this project's
// callers only. The cloud store cannot be had, so the client never calls the endpoint it is given:
// it stores and fetches objects over plain HTTP (PUT/GET <endpoint>/<bucket>/<key>) at the endpoint
// of the appSettings key "OssEndpoint", which is on this machine (http://127.0.0.1:8086 when unset).
// With no server there, or when the server refuses, it throws OssException.
using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly Uri endpoint;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            this.endpoint = new Uri(ConfigurationManager.AppSettings["OssEndpoint"] ?? "http://127.0.0.1:8086");
        }

        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            var request = CreateRequest("PUT", bucketName, key);
            using (var file = File.OpenRead(fileToUpload))
            {
                request.ContentLength = file.Length;
                Send(request, () =>
                {
                    using (var body = request.GetRequestStream())
                        file.CopyTo(body);
                    request.GetResponse().Close();
                });
            }
        }

        public OssObject GetObject(string bucketName, string key)
        {
            var request = CreateRequest("GET", bucketName, key);
            OssObject result = null;
            Send(request, () => result = new OssObject(request.GetResponse().GetResponseStream()));
            return result;
        }

        private HttpWebRequest CreateRequest(string method, string bucketName, string key)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(endpoint, Uri.EscapeDataString(bucketName) + "/" + Uri.EscapeDataString(key)));
            request.Method = method;
            return request;
        }

        private void Send(HttpWebRequest request, Action exchange)
        {
            try
            {
                exchange();
            }
            catch (WebException ex)
            {
                using (var response = ex.Response as HttpWebResponse)
                {
                    if (response == null)
                        throw new OssException(ex.Status.ToString(), ex.Message, null, endpoint.Authority, ex);
                    string text;
                    using (var reader = new StreamReader(response.GetResponseStream()))
                        text = reader.ReadToEnd();
                    throw new OssException(response.StatusCode.ToString(), string.IsNullOrWhiteSpace(text) ? response.StatusDescription : text,
                        response.Headers["x-request-id"], endpoint.Authority, ex);
                }
            }
        }
    }

    public class OssObject
    {
        public OssObject(Stream content)
        {
            Content = content;
        }

        public Stream Content { get; }
    }

    public class OssException : Exception
    {
        public OssException(string errorCode, string message, string requestId, string hostId, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
            RequestId = requestId;
            HostId = hostId;
        }

        public string ErrorCode { get; }

        public string RequestId { get; }

        public string HostId { get; }
    }
}
