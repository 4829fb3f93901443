// Plain stand-in for the Unity engine's WWW, continued: a POST of bytes with request headers, and
// the downloaded audio as a clip (a PCM WAV file), filled in when the download is done.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed partial class WWW
    {
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            _download = Task.Run(() => Post(url, postData, headers));
        }

        /// <summary>A clip named after the URL's file; it is empty until the download is done.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            var clip = new AudioClip { name = Path.GetFileNameWithoutExtension(new Uri(url).LocalPath) };
            _download = _download.ContinueWith(download =>
            {
                clip.LoadWav(download.Result);
                return download.Result;
            });
            return clip;
        }

        private static async Task<byte[]> Post(string url, byte[] postData, Hashtable headers)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) })
            {
                foreach (DictionaryEntry header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation((string)header.Key, header.Value.ToString()))
                    {
                        request.Content.Headers.TryAddWithoutValidation((string)header.Key, header.Value.ToString());
                    }
                }

                using (var response = await Client.SendAsync(request))
                {
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }
        }
    }
}
