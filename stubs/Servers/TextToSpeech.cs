// Stand-in for the text-to-speech service: under /tts it answers the remaining-credit request and
// the speak request in the service's XML, and serves the audio it makes for each text spoken: a
// silent WAV clip whose length follows the length of the text (no speech is made). Each character
// spoken is taken from the credit; a text longer than the credit left is refused.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Servers
{
    public sealed class TextToSpeech : IServerPart
    {
        private const string Root = "/tts";
        private const int SampleRate = 8000;
        private const float SecondsPerCharacter = 0.06f;

        private readonly List<byte[]> _clips = new List<byte[]>();

        public int Credit { get; private set; } = 100000;

        public bool Handle(HttpListenerContext context, string path, string body)
        {
            if (!path.StartsWith(Root + "/", System.StringComparison.Ordinal))
            {
                return false;
            }

            string method = context.Request.HttpMethod;
            lock (_clips)
            {
                int clip;
                if (path == Root + "/credit" && method == "POST")
                {
                    ReplyXml(context, new XElement("getCreditResponse", new XElement("resultCode", 1), new XElement("charsAvailable", Credit)));
                }
                else if (path == Root + "/audio" && method == "POST")
                {
                    Speak(context, XDocument.Parse(body).Root.Element("text").Value);
                }
                else if (path.StartsWith(Root + "/clips/") && method == "GET" && int.TryParse(Path.GetFileNameWithoutExtension(path), out clip) && clip >= 0 && clip < _clips.Count)
                {
                    StandInServer.Reply(context, HttpStatusCode.OK, "audio/wav", _clips[clip]);
                }
                else
                {
                    StandInServer.Reply(context, HttpStatusCode.BadRequest, "text/xml", new byte[0]);
                }
            }

            return true;
        }

        private void Speak(HttpListenerContext context, string text)
        {
            if (text.Length > Credit)
            {
                ReplyXml(context, new XElement("speakExtendedResponse", new XElement("resultCode", 0)));
                return;
            }

            Credit -= text.Length;
            _clips.Add(Silence(text.Length * SecondsPerCharacter));
            string fileUrl = string.Format("http://{0}{1}/clips/{2}.wav", context.Request.Url.Authority, Root, _clips.Count - 1);
            ReplyXml(context, new XElement("speakExtendedResponse", new XElement("resultCode", 1), new XElement("fileUrl", fileUrl)));
        }

        private static void ReplyXml(HttpListenerContext context, XElement response)
        {
            StandInServer.Reply(context, HttpStatusCode.OK, "text/xml", Encoding.UTF8.GetBytes(response.ToString()));
        }

        /// <summary>A mono WAV file of 8-bit samples at the middle level.</summary>
        private static byte[] Silence(float seconds)
        {
            int samples = (int)(seconds * SampleRate);
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + samples);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(samples);
                for (int i = 0; i < samples; i++)
                {
                    writer.Write((byte)128);
                }
            }

            return stream.ToArray();
        }
    }
}
