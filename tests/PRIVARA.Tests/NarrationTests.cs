using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PRIVARA.Common.UnityMediaHelpers.TextToSpeech;
using PRIVARA.Common.UnitySettings;
using Servers;
using UnityEngine;
using Xunit;
using Sounds = PRIVARA.MiniGames.Audio.Code.Tools.SoundNames;

namespace PRIVARA.Tests
{
    public class NarrationTests : TestEngine
    {
        [Fact]
        public void SpokenTextIsFetchedFromTheServiceAndPlayedInParts()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var service = new TextToSpeech();
            using (var server = new StandInServer(port, service))
            {
                server.Start();
                string shipped = File.ReadAllText(Path.Combine(Resources.Folder, PRIVARASettings.SETTINGS_FILE));
                File.WriteAllText(Path.Combine(Engine.DataFolder, PRIVARASettings.SETTINGS_FILE), shipped
                    .Replace("http://127.0.0.1:8765/tts", string.Format("http://127.0.0.1:{0}/tts", port))
                    .Replace("K9EditorLoggerMinimumLogLevel Info", "K9EditorLoggerMinimumLogLevel Debug"));
                new GameObject("Bootstrap").AddComponent<PRIVARA.Common.UnityLogger.PRIVARADebug>();
                Program.CreateAudioController();

                var speech = TextToSpeechBehaviour.Instance;
                speech.SetPassword("password");
                speech.GenerateTextToSpeechAudio("greeting", "Hello there {audio:" + Sounds.UI.POSITIVE + "} goodbye");
                speech.StartCoroutine(speech.PlayAudioWhenReady("greeting"));

                var played = new List<string>();
                var playing = new string[0];
                for (int i = 0; i < 300 && (played.Count < 3 || !Output.ToString().Contains("Remaining credits: 99980")); i++)
                {
                    Engine.Step();
                    Thread.Sleep(5);
                    string[] now = AudioController.GetPlayingAudioObjects().Select(o => string.Format("{0} {1:0.00}", o.audioID, o.clipLength)).ToArray();
                    played.AddRange(now.Except(playing));
                    playing = now;
                }

                Assert.Equal(new[] { "textToSpeech 0.72", Sounds.UI.POSITIVE + " 0.50", "textToSpeech 0.48" }, played);
                Assert.Equal(99980, service.Credit);
                Assert.Contains("Remaining credits: 99980", Output.ToString());
            }
        }
    }
}
