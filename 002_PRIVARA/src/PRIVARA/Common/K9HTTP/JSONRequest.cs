using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace PRIVARA.Common.K9HTTP
{
    /// <summary>
    /// Posts an object as JSON from a coroutine. Result holds the answer read as T, or null when
    /// the request failed or the answer could not be read.
    /// </summary>
    public class JSONRequest<T> where T : class
    {
        public T Result { get; private set; }

        public IEnumerator Send(object data, string url)
        {
            Result = null;

            var request = new global::HTTP.Request("POST", url);
            request.headers.Add("Content-Type", "application/json");
            request.Text = JsonConvert.SerializeObject(data);
            request.Send();

            while (!request.isDone)
            {
                yield return null;
            }

            if (request.response == null || request.response.status < 200 || request.response.status >= 300)
            {
                Debug.LogWarning(string.Format("JSONRequest.Send - Request to {0} failed.", url));
                yield break;
            }

            try
            {
                Result = JsonConvert.DeserializeObject<T>(request.response.Text);
            }
            catch (JsonException)
            {
                Debug.LogWarning(string.Format("JSONRequest.Send - Could not read the answer from {0}.", url));
            }
        }
    }
}
