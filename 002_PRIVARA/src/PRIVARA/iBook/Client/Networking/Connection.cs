/*
 * Tracks the client's login state against the remote auth service and ends it. IsLinked records
 * whether an account is linked, and AuthSession holds the session id returned by the server.
 * IsAuthenticated and EnsureAuthentication look only at the session, never at IsLinked. Unlink
 * sends a log-off for the current session through the lazily created AuthDataService. Only when
 * the server confirms does it clear IsLinked and raise OnLoggedOut. StandardResponse turns an HTTP
 * status code into a ResponseMessage with user-facing text, and subclasses reuse it for their own
 * requests.
 */
using System;
using System.Security;
using System.Net;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook.Client.Networking.Models;
using PRIVARA.iBook.Client.Networking.DataService;

namespace PRIVARA.iBook.Client.Networking
{
	public abstract class Connection
	{
        public delegate void LoggedOutEvent();
        /// <summary>
        /// Raised in this class only after the server confirms a log-off in Unlink, and after
        /// onSuccess has run.
        /// </summary>
        public event LoggedOutEvent OnLoggedOut;
        protected AuthDataService _authDataService;

        private bool _isLinked { get; set; }
        public bool IsLinked
        {
            get
            {
                return _isLinked;
            }
            set
            {
                // Every assignment is logged, even one that sets the value it already had.
                _isLinked = value;
                PRIVARADebug.Log("Setting is linked to " + value);
            }
        }

        public Session AuthSession { get; set; }

        public bool IsAuthenticated
        {
            get
            {
                // A session counts only if it has a response whose session id is not Guid.Empty.
                return AuthSession != null && AuthSession.IsAuthenticated();
            }
        }

        public AuthDataService AuthDataService
        {
            // Created on first access and cached in the protected field, so later calls reuse the
            // same instance.
            get { return _authDataService ?? (_authDataService = new AuthDataService()); }
        }

        public void Unlink(Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            // When not linked, Unlink reports success at once without contacting the server and
            // without raising OnLoggedOut.
            if (IsLinked == false)
            {
                if (onSuccess != null) onSuccess(new ResponseMessage { Successful = true, Message = "Already logged out." });
                return;
            }

            // If IsLinked is true but AuthSession is null, nothing is sent and neither callback
            // runs.
            if (AuthSession != null)
            {
                var model = new AuthResponseModel
                {
                    SessionId = AuthSession.AuthResponse.SessionId
                };

                AuthDataService.LogOff(model)
                    .Done(
                        x =>
                        {
                            // Only IsLinked is cleared here. AuthSession keeps its session id, so
                            // IsAuthenticated is not changed by logging off.
                            IsLinked = false;
                            if (onSuccess != null) onSuccess(StandardResponse(x.StatusCode));
                            if (OnLoggedOut != null) OnLoggedOut();
                        }
                    )
                    .Fail(
                        obj =>
                        {
                            // On failure IsLinked stays true, so a later Unlink sends the log-off
                            // again.
                            if (onFailure != null) onFailure(StandardResponse(obj.StatusCode));
                        }
                    );
            }
        }


        /// <summary>
        /// Standard Response interpreting HttpResponseMessages
        /// in a user-friendly way.
        /// </summary>
        /// <param name="code">Code we want to interpret</param>
        /// <returns>Response message with user-friendly message</returns>
        public static ResponseMessage StandardResponse(HttpStatusCode code)
        {
            PRIVARADebug.Log("Returned HTTP Status Code " + (int)code);
            // A 404 is reported with the same text as a 401. Codes not listed here fall to the
            // range checks in the default branch.
            switch (code)
            {
                case HttpStatusCode.NotFound:
                case HttpStatusCode.Unauthorized:
                    {
                        // Successful is left at its default of false, as it is for every message
                        // except the final success case.
                        return new ResponseMessage { Message = "Unauthorized access. Make sure your login credentials are correct." };
                    }
                case HttpStatusCode.Conflict:
                    {
                        return new ResponseMessage { Message = "Email already exists. Please login with this email or create an account with a different email." };
                    }
                case HttpStatusCode.RequestTimeout:
                case HttpStatusCode.GatewayTimeout:
                    {
                        return new ResponseMessage { Message = "Request timed out! Are you sure you have a web connection?" };
                    }
                default:
                    {
                        // The thresholds are checked from highest to lowest. A 503 gets the server
                        // message, 403 the generic error, 302 the address message, and 200 or 204
                        // success. Note that 300 and 301 are below Redirect (302), so they also
                        // count as success.
                        if (code >= HttpStatusCode.InternalServerError)
                        {
                            return new ResponseMessage { Message = "Server problems! Please try again." };
                        }
                        if (code >= HttpStatusCode.BadRequest)
                        {
                            return new ResponseMessage { Message = "Some unexpected error occurred. Oh no!" };
                        }
                        if (code >= HttpStatusCode.Redirect)
                        {
                            return new ResponseMessage { Message = "Request failed because we've changed addresses. Update your app!" };
                        }
                        return new ResponseMessage { Successful = true, Message = "Success." };
                    }
            }
        }

		public void EnsureAuthentication()
		{
			// Throws when there is no session or its id is empty, whatever IsLinked says.
			if (IsAuthenticated != true)
			{
				throw new SecurityException("Connection not authenticated!");
			}
		}
	}
}
