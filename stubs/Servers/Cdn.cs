// Stand-in for the asset CDN: it serves the files of a folder (the asset and room manifests and the
// bundles) as static files under /cdn/, and keeps the paths it has served, in memory.
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Servers
{
    public sealed class Cdn : IServerPart
    {
        private const string Root = "/cdn/";

        private readonly string _folder;
        private readonly List<string> _served = new List<string>();

        public Cdn(string folder)
        {
            _folder = folder;
        }

        /// <summary>The paths served so far, below /cdn/, in order.</summary>
        public string[] Served
        {
            get { lock (_served) { return _served.ToArray(); } }
        }

        public bool Handle(HttpListenerContext context, string path, string body)
        {
            if (!path.StartsWith(Root, System.StringComparison.Ordinal))
            {
                return false;
            }

            string file = Path.Combine(_folder, path.Substring(Root.Length));
            if (!File.Exists(file))
            {
                StandInServer.Reply(context, HttpStatusCode.NotFound, "{}");
                return true;
            }

            lock (_served)
            {
                _served.Add(path.Substring(Root.Length));
            }

            byte[] bytes = File.ReadAllBytes(file);
            context.Response.ContentType = "application/octet-stream";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return true;
        }
    }
}
