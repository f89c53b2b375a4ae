/*
 * Tests the services against an in-process HTTP listener on a free loopback port that
 * AUDIO_API_URL points at. Each test sets the canned reply with Answer, makes one call, then
 * checks what the listener recorded about that request. The reply and the recorded request live in
 * static fields shared by the serving thread and the tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace FunnySound.MobileServices.Tests
{
    public class ServiceTests
    {
        private static int _status;
        private static string _body;
        private static bool _abort;
        private static string _path;
        private static string _received;
        private static string _contentType;
        private static string _accept;

        static ServiceTests()
        {
            // Binding to port 0 lets the system pick a free port, which is released again so
            // HttpListener can claim it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            // Set in the static constructor, before any test method runs and calls a service.
            Environment.SetEnvironmentVariable("AUDIO_API_URL", string.Format("http://127.0.0.1:{0}/api/", port));
            // A background thread does not keep the test process alive once the tests finish.
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
        }

        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                // Path, headers and body are captured before the reply is chosen, so they are
                // recorded even when the connection is aborted.
                _path = context.Request.Url.PathAndQuery;
                _contentType = context.Request.ContentType;
                _accept = context.Request.Headers["Accept"];
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    _received = reader.ReadToEnd();
                }

                if (_abort)
                {
                    // Promising one byte and then aborting drops the connection mid-response, so
                    // the client sees a failed transfer rather than a status code.
                    context.Response.ContentLength64 = 1;
                    context.Response.Abort();
                    continue;
                }

                context.Response.StatusCode = _status;
                byte[] bytes = Encoding.UTF8.GetBytes(_body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Sets the reply for the following requests; with abort set, the connection is dropped
        /// instead of answered.
        /// </summary>
        private static void Answer(int status, string body, bool abort = false)
        {
            _status = status;
            _body = body;
            _abort = abort;
        }

        /// <summary>
        /// Gives the tests a public way to call BaseService's Post.
        /// </summary>
        private class SendService : BaseService
        {
            public string Send(string requestUri, string jsonObj)
            {
                return Post(requestUri, jsonObj);
            }
        }

        [Fact]
        public void RecordsAreListedAndFailuresGiveNone()
        {
            ServiceManager.Initialize();
            IAudioRecordService service = ServiceManager.Get<IAudioRecordService>();

            Answer(200, "[{\"Id\":1,\"Name\":\"Bell\",\"Url\":\"bell.mp3\"},{\"Id\":2,\"Name\":\"Horn\",\"Url\":\"horn.mp3\"}]");
            var records = service.Get().Select(r => r.Id + " " + r.Name + " " + r.Url);
            Assert.Equal(new[] { "1 Bell bell.mp3", "2 Horn horn.mp3" }, records);
            // Paths are relative to the /api/ base taken from AUDIO_API_URL.
            Assert.Equal("/api/records", _path);

            // The test expects both an error status and an aborted connection to yield an empty
            // list, not an exception.
            Answer(500, "[{\"Id\":1}]");
            Assert.Empty(service.Get());
            Answer(200, "[{\"Id\":1}]", true);
            Assert.Empty(service.Get());
        }

        [Fact]
        public void CategoriesOfOneAppAreListed()
        {
            Answer(200, "[{\"Id\":3,\"Name\":\"Animals\"}]");
            var categories = new CategoryService().Get(7).Select(c => c.Id + " " + c.Name);
            Assert.Equal(new[] { "3 Animals" }, categories);
            // The app number travels as the appid query parameter.
            Assert.Equal("/api/categories?appid=7", _path);

            // The test expects an empty body to give an empty list.
            Answer(200, "");
            Assert.Empty(new CategoryService().Get(7));
        }

        [Fact]
        public void PostSendsJsonAndReturnsTheReply()
        {
            var service = new SendService();

            Answer(200, "{\"ok\":true}");
            Assert.Equal("{\"ok\":true}", service.Send("records", "{\"Name\":\"Bell\"}"));
            Assert.Equal("/api/records", _path);
            Assert.Equal("{\"Name\":\"Bell\"}", _received);
            Assert.Equal("application/json; charset=utf-8", _contentType);
            Assert.Equal("application/json", _accept);

            Answer(400, "{\"ok\":false}");
            // The test expects a non-success status to give null, while an aborted connection
            // surfaces as an AggregateException.
            Assert.Null(service.Send("records", "{}"));
            Answer(200, "{}", true);
            Assert.Throws<AggregateException>(() => service.Send("records", "{}"));
        }
    }
}
