// Plain stand-in for the Unity engine's WWW: a real download over HTTP, or a file read for a
// file:// URL, on a worker thread; a routine that yields it waits until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed partial class WWW : AsyncOperation, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly Task<byte[]> _download;

        public WWW(string url)
        {
            this.url = url;
            _download = Task.Run(() => Fetch(url));
        }

        public string url { get; private set; }

        public override bool isDone
        {
            get { return _download.IsCompleted; }
        }

        /// <summary>Null while downloading and after a download that worked.</summary>
        public string error
        {
            get { return _download.IsFaulted ? _download.Exception.GetBaseException().Message : null; }
        }

        public byte[] bytes
        {
            get { return _download.IsCompletedSuccessfully ? _download.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A new texture of the downloaded picture each time it is asked for.</summary>
        public Texture2D texture
        {
            get { return Texture2D.FromImage(bytes); }
        }

        /// <summary>The downloaded movie; it can be asked for before the download is done.</summary>
        public MovieTexture movie
        {
            get { return new MovieTexture(this); }
        }

        public void Dispose()
        {
        }

        private static async Task<byte[]> Fetch(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile)
            {
                return File.ReadAllBytes(uri.LocalPath);
            }

            using (var response = await Client.GetAsync(uri))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }
    }
}
