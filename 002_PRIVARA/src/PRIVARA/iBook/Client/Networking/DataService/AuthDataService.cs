/*
 * Maps each account and user-data operation to one HTTP request. Each method builds the address
 * with UriBuilder and hands it, with any body model, to HTTPClient. It returns the promise so
 * callers attach Done and Fail handlers. Account creation and login POST the request model and
 * expect an AuthResponseModel back. User-data retrieval uses GET, sending uses PUT, log-off uses
 * DELETE and keep-alive uses PATCH, each keyed by the session id in the path.
 */
using System;
using PRIVARA.Common.HTTP;
using PRIVARA.Common.HTTP.uPromise;
using PRIVARA.iBook.Client.Networking.Models;

namespace PRIVARA.iBook.Client.Networking.DataService
{
    public class AuthDataService
    {
		public Promise<HttpResponseMessage<AuthResponseModel>> CreateAccount(AuthRequestModel input)
		{
			string url = UriBuilder.BuildCreateAccount();

            return HTTPClient.Post<AuthRequestModel, AuthResponseModel>(url, input);
		}

		public Promise<HttpResponseMessage<AuthResponseModel>> Login(AuthRequestModel input)
		{
            string url = UriBuilder.BuildLoginAccountUri();

			return HTTPClient.Post<AuthRequestModel, AuthResponseModel>(url, input);
		}

	    public Promise<HttpResponseMessage<UserDataModel>> RetrieveUserData(AuthResponseModel input)
	    {
            // The Guid becomes a path segment in its default hyphenated form. GET sends no body,
            // so only the id from the input is used.
            string url = UriBuilder.BuildRetrieveUserDataUri(input.SessionId.ToString());

            return HTTPClient.Get<UserDataModel>(url);
        }

	    public Promise<HttpResponseMessage> SendUserData(UserDataModel input)
	    {
            string url = UriBuilder.BuildSendUserDataUri(input.SessionId.ToString());

            return HTTPClient.Put(url, input);
        }

		public Promise<HttpResponseMessage> LogOff(AuthResponseModel input)
		{
			string url = UriBuilder.BuildLogoffUri(input.SessionId.ToString());

			return HTTPClient.Delete(url);
		}

		public Promise<HttpResponseMessage> KeepAlive(AuthRequestModel input)
		{
			string url = UriBuilder.BuildKeepAliveUri(input.SessionId.ToString());

			return HTTPClient.Patch(url, input);
		}
    }
}
