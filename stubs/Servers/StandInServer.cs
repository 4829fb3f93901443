// Stand-in for the servers the app talks to: one HTTP listener on 127.0.0.1 whose parts answer
// their own paths. Each part keeps what it is sent in memory while the program runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
    public interface IServerPart
    {
        /// <summary>Answers the request when the path is this part's; false to let another part try.</summary>
        bool Handle(HttpListenerContext context, string path, string body);
    }

    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<IServerPart> _parts = new List<IServerPart>();

        public StandInServer(int port, params IServerPart[] parts)
        {
            Port = port;
            _parts.AddRange(parts);
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public int Port { get; private set; }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                bool handled = false;
                lock (_parts)
                {
                    foreach (var part in _parts)
                    {
                        if (part.Handle(context, path, body))
                        {
                            handled = true;
                            break;
                        }
                    }
                }

                if (!handled)
                {
                    Reply(context, HttpStatusCode.NotFound, "{}");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                Reply(context, HttpStatusCode.InternalServerError, "{}");
            }
        }

        public static void Reply(HttpListenerContext context, HttpStatusCode status, string json)
        {
            Reply(context, status, "application/json", Encoding.UTF8.GetBytes(json));
        }

        public static void Reply(HttpListenerContext context, HttpStatusCode status, string contentType, byte[] bytes)
        {
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = contentType;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
