using K12SmartLessonForPad.Data.Dto.Constants;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Web
{
    /// <summary>
    /// Sends the platform requests from one HttpClient whose base address is the platform address
    /// setting (Address.BaiscAddress); a relative url is taken from there.
    /// </summary>
    public class HttpPlatFormClient : IHttpPlatFormClient
    {
        private static readonly HttpClient _client = new HttpClient
        {
            BaseAddress = new Uri(Address.BaiscAddress),
            Timeout = TimeSpan.FromSeconds(30)
        };

        public Task<HttpResponseMessage> GetAsync(string url)
        {
            return _client.GetAsync(url);
        }

        public Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
        {
            return _client.PostAsync(url, content);
        }
    }
}
