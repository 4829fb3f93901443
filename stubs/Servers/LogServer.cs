// Stand-in for the log server: it opens a log set for each app that subscribes, and keeps the
// log set's details and each log entry sent to it, in memory. It answers the paths under /api/log.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace Servers
{
    public sealed class LogServer : IServerPart
    {
        private const string Root = "/api/log/";

        private readonly List<JsonObject> _logSets = new List<JsonObject>();
        private readonly List<JsonObject> _entries = new List<JsonObject>();

        /// <summary>The subscriptions so far; log set n is at index n - 1.</summary>
        public JsonObject[] LogSets
        {
            get { lock (_logSets) { return _logSets.ToArray(); } }
        }

        public JsonObject[] Entries
        {
            get { lock (_logSets) { return _entries.ToArray(); } }
        }

        public bool Handle(HttpListenerContext context, string path, string body)
        {
            if (!path.StartsWith(Root, System.StringComparison.Ordinal))
            {
                return false;
            }

            string method = context.Request.HttpMethod;
            JsonObject request = string.IsNullOrEmpty(body) ? null : JsonNode.Parse(body).AsObject();
            lock (_logSets)
            {
                if (path == Root + "subscribe" && method == "POST" && request != null)
                {
                    _logSets.Add(request);
                    StandInServer.Reply(context, HttpStatusCode.OK, new JsonObject { ["logSetID"] = _logSets.Count }.ToJsonString());
                }
                else if (path == Root + "entry" && method == "POST" && IsLogSet(request))
                {
                    _entries.Add(request);
                    StandInServer.Reply(context, HttpStatusCode.OK, "{}");
                }
                else if (path == Root + "update" && method == "PUT" && IsLogSet(request))
                {
                    _logSets[(int)request["logSetID"] - 1]["identity"] = (string)request["identity"];
                    StandInServer.Reply(context, HttpStatusCode.OK, "{}");
                }
                else
                {
                    StandInServer.Reply(context, HttpStatusCode.BadRequest, "{}");
                }
            }

            return true;
        }

        private bool IsLogSet(JsonObject request)
        {
            int id = request == null || request["logSetID"] == null ? 0 : (int)request["logSetID"];
            return id > 0 && id <= _logSets.Count;
        }
    }
}
