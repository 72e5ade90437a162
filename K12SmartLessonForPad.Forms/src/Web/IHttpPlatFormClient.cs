using System.Net.Http;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Web
{
    /// <summary>
    /// HTTP client of the cloud classroom platform (binding and classroom requests).
    /// </summary>
    public interface IHttpPlatFormClient
    {
        Task<HttpResponseMessage> GetAsync(string url);

        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);
    }
}
