/*
 * Every verb goes through Send, which serializes the data to JSON, starts the request and passes
 * it to a coroutine on a hidden runner object. The coroutine waits for the request, builds the
 * response message and settles the promise. PUT, DELETE and PATCH return the untyped message type,
 * which exposes only the status.
 */
using System.Collections;
using System.Net;
using Newtonsoft.Json;
using PRIVARA.Common.HTTP.uPromise;
using UnityEngine;

namespace PRIVARA.Common.HTTP
{
    /// <summary>
    /// Sends JSON over HTTP. Each call returns a promise that is settled on the main thread, from
    /// a coroutine, once the answer arrives: resolved for a 2xx status, rejected otherwise.
    /// </summary>
    public static class HTTPClient
    {
        private static HTTPClientRunner _runner;

        public static Promise<HttpResponseMessage<TResponse>> Post<TRequest, TResponse>(string url, TRequest data)
        {
            return Send<TResponse>(HTTPVerb.POST, url, data);
        }

        public static Promise<HttpResponseMessage<T>> Get<T>(string url)
        {
            return Send<T>(HTTPVerb.GET, url, null);
        }

        public static Promise<HttpResponseMessage> Put(string url, object data)
        {
            return Untyped(Send<object>(HTTPVerb.PUT, url, data));
        }

        public static Promise<HttpResponseMessage> Delete(string url)
        {
            return Untyped(Send<object>(HTTPVerb.DELETE, url, null));
        }

        public static Promise<HttpResponseMessage> Patch(string url, object data)
        {
            return Untyped(Send<object>(HTTPVerb.PATCH, url, data));
        }

        private static Promise<HttpResponseMessage> Untyped(Promise<HttpResponseMessage<object>> typed)
        {
            var promise = new Promise<HttpResponseMessage>();
            // Both outcomes are forwarded, so the untyped promise resolves or rejects exactly as
            // the typed one does; the typed message passes as its base type.
            typed.Done(x => promise.Resolve(x)).Fail(x => promise.Reject(x));
            return promise;
        }

        private static Promise<HttpResponseMessage<T>> Send<T>(HTTPVerb verb, string url, object data)
        {
            var request = new global::HTTP.Request(verb.ToString(), url);
            request.headers.Add("Content-Type", "application/json");
            // GET and DELETE pass null, so they send no body, though the Content-Type header is
            // still set.
            if (data != null)
            {
                request.Text = JsonConvert.SerializeObject(data);
            }

            var promise = new Promise<HttpResponseMessage<T>>();
            request.Send();
            Runner.StartCoroutine(Settle(request, promise));
            return promise;
        }

        private static IEnumerator Settle<T>(global::HTTP.Request request, Promise<HttpResponseMessage<T>> promise)
        {
            while (!request.isDone)
            {
                // Checks once per frame; if the request is already done when the coroutine starts,
                // the promise settles inside Send, and callbacks attached afterwards still run at
                // once because Promise calls them on attach.
                yield return null;
            }

            // With no response object at all the message keeps RequestTimeout (408), which falls
            // outside 2xx and so is rejected.
            var message = new HttpResponseMessage<T> { StatusCode = HttpStatusCode.RequestTimeout };
            if (request.response != null)
            {
                message.StatusCode = (HttpStatusCode)request.response.status;
                try
                {
                    // Text that isn't valid JSON leaves Content at default(T) but keeps the
                    // status, so a 200 with an unreadable body still resolves.
                    message.Content = JsonConvert.DeserializeObject<T>(request.response.Text);
                }
                catch (JsonException)
                {
                }
            }

            // For example, 204 resolves, while 304 or 404 rejects.
            if ((int)message.StatusCode >= 200 && (int)message.StatusCode < 300)
            {
                promise.Resolve(message);
            }
            else
            {
                promise.Reject(message);
            }
        }

        private static HTTPClientRunner Runner
        {
            get
            {
                if (_runner == null)
                {
                    var runnerObject = new GameObject("HTTPClient");
                    // Kept across scene loads so that waiting coroutines don't stop when a scene
                    // unloads.
                    Object.DontDestroyOnLoad(runnerObject);
                    _runner = runnerObject.AddComponent<HTTPClientRunner>();
                }

                return _runner;
            }
        }

        /// <summary>
        /// Runs the coroutines that wait for answers.
        /// </summary>
        private class HTTPClientRunner : MonoBehaviour
        {
        }
    }
}
