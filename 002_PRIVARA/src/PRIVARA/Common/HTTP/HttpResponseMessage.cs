using System.Net;

namespace PRIVARA.Common.HTTP
{
    /// <summary>
    /// The status of an answered request. A request that got no answer carries RequestTimeout.
    /// </summary>
    public class HttpResponseMessage
    {
        public HttpStatusCode StatusCode { get; set; }
    }

    /// <summary>
    /// The status and the JSON body read as T; the body is default(T) when it could not be read.
    /// </summary>
    public class HttpResponseMessage<T> : HttpResponseMessage
    {
        public T Content { get; set; }
    }
}
