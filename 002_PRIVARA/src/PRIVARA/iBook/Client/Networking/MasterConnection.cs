/*
 * Adds to Connection the two ways of starting a linked session: creating an account and logging
 * in. Both send their request through AuthDataService. When the promise succeeds, they set
 * IsLinked, wrap the returned AuthResponseModel in a new Session, pass the translated status to
 * onSuccess and then raise OnLoggedIn. On failure only onFailure runs, and no state changes.
 * LastSyncEmail stores the email of the last successful login in PlayerPrefs, so it survives
 * restarts.
 */
using System;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnitySettings;
using PRIVARA.iBook.Client.Networking.Models;
using PRIVARA.iBook.Client.Networking.DataService;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.iBook.Client.Networking
{
    public class MasterConnection : Connection
    {
        public delegate void LoggedInEvent();
        /// <summary>
        /// Raised after a successful create or login, and also when Link is called while already
        /// linked.
        /// </summary>
        public event LoggedInEvent OnLoggedIn;

        public void Create(string email, string knownas, string fullname, string password, Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            // Creating while linked is treated as an error, whereas Link treats being linked as
            // success.
            if (IsLinked)
            {
                if (onFailure != null) onFailure(new ResponseMessage { Message = "Already logged in to an account. Logoff before creating an account." });
                return;
            }

            // WeakPassword, SessionId and Timeout keep their defaults from AuthRequestModel.
            var request = new AuthRequestModel
            {
                Email = email,
                StrongPassword = password,
                FullName = fullname,
                KnownAs = knownas,
            };
            AuthDataService.CreateAccount(request)
                .Done(
                    x =>
                    {
                        // IsLinked and AuthSession are set before the callbacks, so handlers see
                        // the new session.
                        IsLinked = true;
                        AuthSession = new Session { AuthResponse = x.Content };
                        if (onSuccess != null) onSuccess(StandardResponse(x.StatusCode));
                        if (OnLoggedIn != null) OnLoggedIn();

                        // Sent after the callback and the event. Unlike Link, account creation
                        // does not record LastSyncEmail.
                        TRCBI.SendNewAccountRegistration();
                    }
                )
                .Fail(
                    x =>
                    {
                        if (onFailure != null) onFailure(StandardResponse(x.StatusCode));
                    }
                );
        }

        public string LastSyncEmail
        {
            get
            {
                // Returns an empty string until a login has stored a value.
                return PlayerPrefs.HasKey("LastSyncEmail")
                           ? PlayerPrefs.GetString("LastSyncEmail")
                           : string.Empty;
            }
            // Private setter, so the stored value changes only through a successful Link.
            private set
            {
                PlayerPrefs.SetString("LastSyncEmail", value);
            }
        }

        public void Link(string email, string password, Action<ResponseMessage> onSuccess, Action<ResponseMessage> onFailure)
        {
            if (IsLinked)
            {
                // Already linked: reports success without a request and with the arguments
                // ignored, and still raises OnLoggedIn.
                if (onSuccess != null) onSuccess(new ResponseMessage { Successful = true, Message = "Already logged in to an account." });
                if (OnLoggedIn != null) OnLoggedIn();

                return;
            }

            var model = new AuthRequestModel
            {
                Email = email,
                StrongPassword = password
            };

            AuthDataService.Login(model)
                .Done(
                    x =>
                    {
                        IsLinked = true;
                        // Stores the email the caller passed, and only once the login has
                        // succeeded.
                        LastSyncEmail = email;
                        AuthSession = new Session { AuthResponse = x.Content };
                        if (onSuccess != null) onSuccess(StandardResponse(x.StatusCode));
                        if (OnLoggedIn != null) OnLoggedIn();
                    }
                )
                .Fail(
                    x =>
                    {
                        // A failed login leaves IsLinked, AuthSession and LastSyncEmail untouched.
                        if (onFailure != null) onFailure(StandardResponse(x.StatusCode));
                    }
                );
        }
    }
}
