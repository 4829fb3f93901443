/*
 * Builds the remote auth service addresses by joining a configured base address with fixed path
 * segments. The base is read from PRIVARASettings once, when the class is first used, and every
 * builder passes it as the first part. Log-off and keep-alive share the sessions/{id} address.
 * Retrieving and sending user data share sessions/{id}/books/bigbook/userdata, and the HTTP method
 * tells them apart.
 */
using System;
using PRIVARA.Common.UnitySettings;

namespace PRIVARA.iBook.Client.Networking
{
	/// <summary>
	/// Divides the base uri into its core components.
	/// </summary>
	public class UriBuilder
	{
        private const string GATEKEEPER_REMOTE_KEY = "GateKeeperRemoteUri";

        /// <summary>
        /// Read during static initialization, so later changes to the setting are not picked up.
        /// </summary>
        private static readonly string _gateKeeperRemoteBaseUri = PRIVARASettings.Get<string>(GATEKEEPER_REMOTE_KEY);

        private const string ACCOUNTS = "accounts";
        private const string AUTHORIZATIONS = "authorizations";
        private const string BOOKS = "books";
        private const string SESSIONS = "sessions";
        private const string USERDATA = "userdata";

		public static string BuildCreateAccount()
		{
			return BuildSlashSeparatedUri(_gateKeeperRemoteBaseUri, ACCOUNTS);
		}

		public static string BuildLoginAccountUri()
		{
			return BuildSlashSeparatedUri(_gateKeeperRemoteBaseUri, AUTHORIZATIONS);
		}

		public static string BuildLogoffUri(String sessionId)
		{
			return BuildSlashSeparatedUri(_gateKeeperRemoteBaseUri, SESSIONS, sessionId);
		}

        public static string BuildRetrieveUserDataUri(String sessionId)
		{
            return BuildSlashSeparatedUri(_gateKeeperRemoteBaseUri, SESSIONS, sessionId, BOOKS, "bigbook", USERDATA);
		}

        public static string BuildSendUserDataUri(String sessionId)
		{
            return BuildSlashSeparatedUri(_gateKeeperRemoteBaseUri, SESSIONS, sessionId, BOOKS, "bigbook", USERDATA);
        }

		public static string BuildKeepAliveUri(String sessionId)
		{
            return BuildSlashSeparatedUri(_gateKeeperRemoteBaseUri, SESSIONS, sessionId);
		}

		public static String BuildSlashSeparatedUri(params string[] parts)
		{
			// No parts produce an empty string.
			if (parts.Length == 0)
			{
				return string.Empty;
			}

			// Parts are joined exactly as given. A base "B" with "sessions" and "id" gives
			// "B/sessions/id", a base ending in a slash gives a double slash, and a null part adds
			// nothing after its slash.
			string current = parts[0];
			for (int i = 0; i < parts.Length-1; i++)
			{
                current += "/" + parts[i+1];
			}

			return current;
		}
	}
}
