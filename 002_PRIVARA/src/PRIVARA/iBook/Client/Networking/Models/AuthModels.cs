using System;
namespace PRIVARA.iBook.Client.Networking.Models
{
    /// <summary>
    /// Authentication request model.
    /// </summary>
    public class AuthRequestModel
    {
        /// <summary>
        /// Unset strings stay null and the SessionId stays Guid.Empty. Login sends only Email and
        /// StrongPassword.
        /// </summary>
        public String KnownAs = null;
        public String FullName = null;
        public String WeakPassword = null;
        public String StrongPassword = null;
        public String Email = null;
        public Guid SessionId = Guid.Empty;
        public Int32 Timeout;
    }
}

namespace PRIVARA.iBook.Client.Networking.Models
{
    /// <summary>
    /// The response model that represents the response of
    /// a successful login or sign up.
    /// </summary>
    public class AuthResponseModel
    {
        /// <summary>
        /// Guid.Empty means no session, and Session.IsAuthenticated treats it that way.
        /// </summary>
        public Guid SessionId = Guid.Empty;
    }
}

namespace PRIVARA.iBook.Client.Networking.Models
{
    /// <summary>
    /// The response model that represents general information about
    /// whether or not the login / sign up succeeded
    /// </summary>
    public class ResponseMessage
    {
        /// <summary>
        /// Defaults to failure. Only StandardResponse for codes below 302, or the explicit
        /// shortcuts, set it to true.
        /// </summary>
        public Boolean Successful = false;
        public String Message = string.Empty;
    }
}

namespace PRIVARA.iBook.Client.Networking.Models
{
    /// <summary>
    /// Authentication session that represents the state
    /// of a server authentication response
    /// </summary>
    public class Session
    {
        public Session()
        {
        }

        /// <summary>
        /// Authentication auth response
        /// </summary>
        public AuthResponseModel AuthResponse { get; set; }
        
        /// <summary>
        /// Is authenticated, provided there is an auth response and a session id
        /// </summary>
        /// <returns>Returns if this Session is authenticated</returns>
        public Boolean IsAuthenticated()
        {
            // Both checks are needed, because a response deserialized without an id keeps
            // Guid.Empty.
            return AuthResponse != null && AuthResponse.SessionId != Guid.Empty;
        }
    }
}
