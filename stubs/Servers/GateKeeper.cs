// Stand-in for the account server ("GateKeeper"): accounts, sessions and each account's book user
// data, kept in memory. It answers the paths the app's UriBuilder builds under /gatekeeper.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers
{
    public sealed class GateKeeper : IServerPart
    {
        private const string Root = "/gatekeeper";

        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Guid, Account> _sessions = new Dictionary<Guid, Account>();

        private class Account
        {
            public string Email;
            public string Password;
            public JsonNode Readers = new JsonArray();
        }

        public bool Handle(HttpListenerContext context, string path, string body)
        {
            if (!path.StartsWith(Root, StringComparison.Ordinal))
            {
                return false;
            }

            string[] parts = path.Substring(Root.Length).Trim('/').Split('/');
            string method = context.Request.HttpMethod;
            JsonNode request = string.IsNullOrEmpty(body) ? null : JsonNode.Parse(body);

            if (parts.Length == 1 && parts[0] == "accounts" && method == "POST")
            {
                CreateAccount(context, request);
            }
            else if (parts.Length == 1 && parts[0] == "authorizations" && method == "POST")
            {
                Authorize(context, request);
            }
            else if (parts.Length >= 2 && parts[0] == "sessions")
            {
                Guid id;
                Account account;
                if (!Guid.TryParse(parts[1], out id) || !_sessions.TryGetValue(id, out account))
                {
                    StandInServer.Reply(context, HttpStatusCode.Unauthorized, "{}");
                }
                else if (parts.Length == 2 && method == "DELETE")
                {
                    _sessions.Remove(id);
                    StandInServer.Reply(context, HttpStatusCode.OK, "{}");
                }
                else if (parts.Length == 2 && method == "PATCH")
                {
                    StandInServer.Reply(context, HttpStatusCode.OK, "{}");
                }
                else if (parts.Length == 5 && parts[4] == "userdata" && method == "GET")
                {
                    var data = new JsonObject { ["readers"] = account.Readers.DeepClone(), ["SessionId"] = id.ToString() };
                    StandInServer.Reply(context, HttpStatusCode.OK, data.ToJsonString());
                }
                else if (parts.Length == 5 && parts[4] == "userdata" && method == "PUT" && request != null)
                {
                    account.Readers = (request["readers"] ?? new JsonArray()).DeepClone();
                    StandInServer.Reply(context, HttpStatusCode.OK, "{}");
                }
                else
                {
                    StandInServer.Reply(context, HttpStatusCode.BadRequest, "{}");
                }
            }
            else
            {
                StandInServer.Reply(context, HttpStatusCode.NotFound, "{}");
            }

            return true;
        }

        /// <summary>A new account signs in at once; an email already taken is a conflict.</summary>
        private void CreateAccount(HttpListenerContext context, JsonNode request)
        {
            string email = Text(request, "Email");
            string password = Text(request, "StrongPassword");
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                StandInServer.Reply(context, HttpStatusCode.BadRequest, "{}");
            }
            else if (_accounts.ContainsKey(email))
            {
                StandInServer.Reply(context, HttpStatusCode.Conflict, "{}");
            }
            else
            {
                var account = new Account { Email = email, Password = password };
                _accounts[email] = account;
                OpenSession(context, account);
            }
        }

        /// <summary>An unknown email is not found; a wrong password is unauthorized.</summary>
        private void Authorize(HttpListenerContext context, JsonNode request)
        {
            Account account;
            if (!_accounts.TryGetValue(Text(request, "Email") ?? string.Empty, out account))
            {
                StandInServer.Reply(context, HttpStatusCode.NotFound, "{}");
            }
            else if (account.Password != Text(request, "StrongPassword"))
            {
                StandInServer.Reply(context, HttpStatusCode.Unauthorized, "{}");
            }
            else
            {
                OpenSession(context, account);
            }
        }

        private void OpenSession(HttpListenerContext context, Account account)
        {
            var id = Guid.NewGuid();
            _sessions[id] = account;
            StandInServer.Reply(context, HttpStatusCode.OK, JsonSerializer.Serialize(new { SessionId = id }));
        }

        private static string Text(JsonNode request, string name)
        {
            return request == null || request[name] == null ? null : request[name].GetValue<string>();
        }
    }
}
