using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// GET and POST through one shared HttpClient, returning the reply body as text. A failed
    /// status throws HttpRequestException, as a failed connection does.
    /// </summary>
    public static class HttpClientHelper
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static async Task<string> Get(string url)
        {
            var response = await _client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        public static async Task<string> Post(string url, HttpContent content)
        {
            var response = await _client.PostAsync(url, content);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
