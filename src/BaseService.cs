/*
 * Gives the service classes blocking JSON HTTP helpers. Each call builds its own HttpClient on a
 * base URL read from the AUDIO_API_URL environment variable and waits synchronously for the reply.
 * It returns the body as a string, or null when the status is not successful. Subclasses pass
 * relative paths that are resolved against that base.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace FunnySound.MobileServices
{
    public class BaseService
    {
        /// <summary>
        /// Read once when the type is initialized, with a fixed default when the variable is unset;
        /// under standard Uri resolution the base needs a trailing slash, or "records" would
        /// replace its last segment instead of being appended.
        /// </summary>
        private static readonly string ServerUrl = System.Environment.GetEnvironmentVariable("AUDIO_API_URL") ?? "http://audio-api.example/api/";
        private const string MediaType = "application/json";

        public BaseService()
        {

        }

        protected string Post(string requestUri, string jsonObj)
        {
            string responseAsString = null;
            using (var client = new HttpClient())
            {
                client.BaseAddress = new System.Uri(ServerUrl);
                // Hours, minutes, seconds: a 120-second limit per request.
                client.Timeout = new System.TimeSpan(0, 0, 120);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaType));

                HttpContent httpContent = new StringContent(jsonObj, Encoding.UTF8, MediaType);
                Task<HttpResponseMessage> task = client.PostAsync(requestUri, httpContent);
                // Post has no catch, so a failed or timed-out request surfaces as an
                // AggregateException from Wait rather than as a null result.
                task.Wait();

                if (task.Result.IsSuccessStatusCode)
                {
                    HttpContent content = task.Result.Content;
                    responseAsString = content.ReadAsStringAsync().Result;
                }
            }

            return responseAsString;
        }

        protected string Get(string url)
        {
            string responseAsString = null;
            using (var client = new HttpClient())
            {
                client.BaseAddress = new System.Uri(ServerUrl);
                client.Timeout = new System.TimeSpan(0, 0, 120);

                try
                {
                    Task<HttpResponseMessage> task = client.GetAsync(url);
                    task.Wait();

                    if (task.Result.IsSuccessStatusCode)
                    {
                        HttpContent content = task.Result.Content;
                        responseAsString = content.ReadAsStringAsync().Result;
                    }
                }
                catch (System.Exception)
                {
                }
            }

            return responseAsString;
        }
    }
}
