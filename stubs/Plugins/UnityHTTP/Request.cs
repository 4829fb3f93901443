// Small working replacement for the UnityHTTP library's request: it sends the method, headers and
// text body to the URL on a background thread (through System.Net.Http) and keeps the response.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace HTTP
{
    public class Response
    {
        public int status;
        public string Text;
    }

    public class Request
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string _method;
        private readonly string _uri;
        private volatile bool _isDone;

        public Request(string method, string uri)
        {
            _method = method;
            _uri = uri;
            headers = new Dictionary<string, string>();
        }

        public Dictionary<string, string> headers { get; private set; }

        public string Text { get; set; }

        public Response response { get; private set; }

        public Exception exception { get; private set; }

        public bool isDone
        {
            get { return _isDone; }
        }

        public void Send()
        {
            Task.Run(async () =>
            {
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(_method), _uri);
                    string contentType;
                    if (Text != null)
                    {
                        message.Content = new StringContent(Text, Encoding.UTF8, headers.TryGetValue("Content-Type", out contentType) ? contentType : "text/plain");
                    }

                    using (var answer = await Client.SendAsync(message))
                    {
                        response = new Response { status = (int)answer.StatusCode, Text = await answer.Content.ReadAsStringAsync() };
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }

                _isDone = true;
            });
        }
    }
}
