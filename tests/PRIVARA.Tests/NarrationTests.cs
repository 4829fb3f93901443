using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PRIVARA.Common.UnityMediaHelpers.TextToSpeech;
using PRIVARA.Common.UnitySettings;
using PRIVARA.iBook.BookFeatures.TextHighlighting;
using Servers;
using UnityEngine;
using Xunit;
using Sounds = PRIVARA.MiniGames.Audio.Code.Tools.SoundNames;

namespace PRIVARA.Tests
{
    public class NarrationTests : TestEngine
    {
        [Fact]
        public void CuesImportAtTheirSampleRate()
        {
            var cues = TextHighlightingUtility.ImportCues(new TextAsset("cues", Encoding.UTF8.GetBytes(
                "<document><eventlist rate=\"8000\" length=\"20000\"><cue position=\"0\"/><cue position=\"12000\"/><cue position=\"6000\"/></eventlist></document>")));

            Assert.Equal(2.5f, cues.LengthInSeconds);
            Assert.Equal(new[] { 0f, 1.5f, 0.75f }, cues.Cues.Select(cue => cue.Timing));
            Assert.Empty(TextHighlightingUtility.ImportCues(null).Cues);
        }

        [Fact]
        public void LabelSplitsIntoAWordPerLineAndTheHighlightMovesEachSecond()
        {
            var page = new GameObject("Page");
            var text = new GameObject("Text");
            text.transform.parent = page.transform;
            var label = text.AddComponent<UILabel>();
            label.text = "Once upon\na time";
            label.pivot = UIWidget.Pivot.Left;
            label.width = 400;
            label.height = 80;
            label.fontSize = 20;
            label.trueTypeFont = new Font();
            var marker = new GameObject("Marker").AddComponent<UISprite>();
            page.SetActive(false);
            var highlight = page.AddComponent<HighlightPerWord>();
            highlight.labels = new[] { label };
            highlight.highlight = new UIWidget[] { marker };
            page.SetActive(true);
            Frames(1);

            var words = page.GetComponentsInChildren<UILabel>();
            Assert.Equal(new[] { "0.Once", "1.upon", "2.a", "3.time" }, words.Select(word => word.name));
            Assert.Equal(new[] { new Vector3(-180, 30, 0), new Vector3(-130, 30, 0), new Vector3(-195, -10, 0), new Vector3(-160, -10, 0) },
                words.Select(word => word.transform.localPosition));
            Assert.Equal("0.Once", marker.transform.parent.name);
            Frames(30);
            Assert.Equal("1.upon", marker.transform.parent.name);
            Assert.Equal(new Vector3(0f, -5.5f, 0f), marker.transform.localPosition);
        }

        /// <summary>A one-line label under the page in the given font.</summary>
        private static UILabel Sentence(GameObject page, string text, UIFont font)
        {
            var label = new GameObject(text).AddComponent<UILabel>();
            label.transform.parent = page.transform;
            label.text = text;
            label.width = 400;
            label.height = 40;
            label.fontSize = 20;
            label.bitmapFont = font;
            return label;
        }

        [Fact]
        public void EachSentenceMovesItsMarkerAlongItsOwnWords()
        {
            var page = new GameObject("Page");
            var font = new GameObject("Font").AddComponent<UIFont>();
            var labels = new[] { Sentence(page, "Hi there", font), Sentence(page, "Once upon a", font) };
            var markers = new UIWidget[] { new GameObject("Short").AddComponent<UISprite>(), new GameObject("Long").AddComponent<UISprite>() };
            page.SetActive(false);
            var highlight = page.AddComponent<HighlightPerWord>();
            highlight.labels = labels;
            highlight.highlight = markers;
            page.SetActive(true);

            Frames(65);
            Assert.Equal(new[] { "0.Hi", "2.a" }, markers.Select(marker => marker.transform.parent.name));
        }

        [Fact]
        public void FontHighlightMovesAlongEachSentenceOnItsOwnAndStaysOnASingleWord()
        {
            var page = new GameObject("Page");
            UIFont plain = new GameObject("Plain").AddComponent<UIFont>(), bold = new GameObject("Bold").AddComponent<UIFont>();
            var labels = new[] { Sentence(page, "Look", plain), Sentence(page, "Hi there", plain), Sentence(page, "Once upon a", plain) };
            page.SetActive(false);
            var highlight = page.AddComponent<HighlightByFont>();
            highlight.labels = labels;
            highlight.ReplaceWithFont = new[] { bold, bold, bold };
            page.SetActive(true);

            Frames(65);
            Assert.Equal(new[] { true, true, false, false, false, true }, page.GetComponentsInChildren<UILabel>().Select(word => word.bitmapFont == bold));
        }

        [Fact]
        public void SpokenTextIsFetchedFromTheServiceAndPlayedInParts()
        {
            int port = FreePort();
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
