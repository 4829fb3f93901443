// Stand-in for the UDP log target, on 127.0.0.1: it answers a request for a log set with the next
// log set id, as ASCII digits, and keeps each log message sent to a log set it gave out.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Servers
{
    public sealed class UdpLogTarget : IDisposable
    {
        private const int RequestLogSetID = 0;

        private readonly UdpClient _socket;
        private readonly List<JsonObject> _messages = new List<JsonObject>();
        private int _logSets;

        /// <summary>Listens on the port, or on a free one for 0.</summary>
        public UdpLogTarget(int port)
        {
            _socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        }

        public int Port
        {
            get { return ((IPEndPoint)_socket.Client.LocalEndPoint).Port; }
        }

        public JsonObject[] Messages
        {
            get { lock (_messages) { return _messages.ToArray(); } }
        }

        public void Start()
        {
            Task.Run(Listen);
        }

        public void Dispose()
        {
            _socket.Close();
        }

        private async Task Listen()
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await _socket.ReceiveAsync();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Answer(JsonNode.Parse(Encoding.ASCII.GetString(received.Buffer)).AsObject(), received.RemoteEndPoint);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        private void Answer(JsonObject message, IPEndPoint sender)
        {
            lock (_messages)
            {
                if ((int)message["logMessageType"] == RequestLogSetID)
                {
                    byte[] id = Encoding.ASCII.GetBytes((++_logSets).ToString());
                    _socket.Send(id, id.Length, sender);
                }
                else if ((int)message["logSetID"] > 0 && (int)message["logSetID"] <= _logSets)
                {
                    _messages.Add(message);
                }
            }
        }
    }
}
