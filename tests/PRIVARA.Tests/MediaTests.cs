/*
 * Tests the media player components and their PlayMaker actions, the mail, web, rating and
 * purchase front ends, and the debug overlay, all through engine frames and the text of Output and
 * Engine.Drawn. MovieScreen builds a screen with the player components and a machine whose first
 * state loads and plays a file, then waits for the movie sound before returning the machine.
 * RemoteLogTests starts a local log server and UDP target for each test, points the settings at
 * their ports, and clears the logger's static senders on Dispose.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using Servers;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    public class MediaTests : TestEngine
    {
        private static PlayMakerFSM Machine(GameObject owner, FsmStateAction action)
        {
            var fsm = owner.AddComponent<PlayMakerFSM>();
            fsm.Fsm.States = new[] { new FsmState("Only", action) };
            return fsm;
        }

        /// <summary>A screen with the PC player that works here, its machine loading the movie file first.</summary>
        private PlayMakerFSM MovieScreen(params FsmState[] states)
        {
            // The audio controller is created first so the movie's movieAudio item can be watched
            // through AudioController.
            Program.CreateAudioController();
            string movie = Path.Combine(Engine.DataFolder, "movie.ogv");
            // The tests need only a file at the path handed to the load action, so its content is
            // sixteen zero bytes.
            File.WriteAllBytes(movie, new byte[16]);
            var screen = new GameObject("Screen");
            screen.AddComponent<MeshRenderer>();
            screen.AddComponent<IOSMediaPlayer>();
            screen.AddComponent<PCMediaPlayer>();
            screen.AddComponent<MediaPlayerController>();
            var fsm = screen.AddComponent<PlayMakerFSM>();
            var load = new LoadMediaPlayerAction { pcMovieUrl = "file://" + movie, loadingImageUrl = string.Empty, canStretchMovie = true, mediaPlayerController = new FsmObject() };
            var play = new PlayMediaPlayerAction { loop = false, volume = 1f, mediaPlayerController = new FsmObject() };
            // The Load state runs load and play together, and its FINISHED transition leads to the
            // first given state, so callers must pass at least one state and put the one entered
            // after loading first.
            fsm.Fsm.States = new[] { new FsmState("Load", load, play) { Transitions = new[] { new FsmTransition(FsmEvent.FinishedName, states[0].Name) } } }.Concat(states).ToArray();
            // Waits up to 100 frames, 5 ms apart, for the movie sound; on a timeout the machine is
            // returned anyway and the caller's asserts report it.
            for (int i = 0; i < 100 && !AudioController.IsPlaying("movieAudio"); i++)
            {
                Frames(1);
                Thread.Sleep(5);
            }

            return fsm;
        }

        [Fact]
        public void MovieLoadsPlaysWithItsSoundAndEndsTheState()
        {
            var fsm = MovieScreen(
                new FsmState("Playing", new HandleEndMediaPlayerAction { mediaPlayerController = new FsmObject() }) { Transitions = new[] { new FsmTransition(FsmEvent.FinishedName, "Done") } },
                new FsmState("Done"));

            Assert.Equal("Playing", fsm.Fsm.ActiveStateName);
            Assert.True(AudioController.IsPlaying("movieAudio"));
            // Steps the movie length in whole frames, truncated, plus two, so the end has passed
            // before the state is checked.
            Frames((int)(MovieTexture.STAND_IN_DURATION / Engine.FrameTime) + 2);

            Assert.Equal("Done", fsm.Fsm.ActiveStateName);
            Assert.False(AudioController.IsPlaying("movieAudio"));
        }

        [Fact]
        public void MovieVolumeIsSetAndAStopSilencesIt()
        {
            var fsm = MovieScreen(
                new FsmState("Playing") { Transitions = new[] { new FsmTransition("QUIET", "Quieter") } },
                new FsmState("Quieter", new SetVolumeMediaPlayerAction { volume = 0.25f, mediaPlayerController = new FsmObject() }) { Transitions = new[] { new FsmTransition("STOP", "Stopped") } },
                new FsmState("Stopped", new StopMediaPlayerAction { mediaPlayerController = new FsmObject() }));
            // Music playing alongside lets the test check that changing the movie's volume leaves
            // the music at 1.
            AudioController.PlayMusic("InGameMusic");
            fsm.SendEvent("QUIET");

            // The new volume must reach both the playing audio object and the movieAudio item.
            Assert.Equal(0.25f, AudioController.GetPlayingAudioObjects("movieAudio").Single().volume);
            Assert.Equal(0.25f, AudioController.GetAudioItem("movieAudio").Volume);
            Assert.Equal(1f, AudioController.GetCurrentMusic().volume);
            fsm.SendEvent("STOP");
            Frames(1);

            Assert.False(AudioController.IsPlaying("movieAudio"));
        }

        [Fact]
        public void MovieScreensDestroyedLeaveRoomForNewOnes()
        {
            // Three screens are made and destroyed a frame apart, and no warning about the number
            // of media players may appear, so a destroyed player must free its place.
            for (int i = 0; i < 3; i++)
            {
                var screen = new GameObject("Screen");
                screen.AddComponent<MeshRenderer>();
                screen.AddComponent<PCMediaPlayer>();
                Object.Destroy(screen);
                Frames(1);
            }

            Assert.DoesNotContain("media players in the scene", Output.ToString());
        }

        [Fact]
        public void FeedbackAndTellAFriendHandTheirMailToTheMailProgram()
        {
            var feedback = new GameObject("Feedback");
            feedback.AddComponent<FeedbackController>().feedbackMail.To = "support@example.com";
            FeedbackController.Instance.tellAFriendMail.Subject = "A book for you";
            feedback.AddComponent<FeedbackTestGUI>();
            Frames(1);
            Engine.QueueClick("Feedback!");
            Engine.QueueClick("Tell Friend!");
            Frames(1);

            // The mail goes to Application.OpenURL as a mailto link with its parts
            // percent-encoded, so spaces in the subject become %20; an empty recipient leaves
            // nothing between mailto: and the question mark.
            Assert.Contains("Application.OpenURL: mailto:support@example.com?subject=Feedback&body=", Output.ToString());
            Assert.Contains("Application.OpenURL: mailto:?subject=A%20book%20for%20you&body=", Output.ToString());
        }

        [Fact]
        public void OpenWebPageActionOpensItsUrlAndFinishes()
        {
            var open = new OpenWebPageAction { WebPageURL = "http://127.0.0.1/credits" };
            Machine(new GameObject("Web"), open);
            Frames(1);

            Assert.Contains("Application.OpenURL: http://127.0.0.1/credits", Output.ToString());
            Assert.True(open.Finished);
        }

        [Fact]
        public void RatingPromptTakesEachChoiceAndStopsAskingOnceRated()
        {
            new GameObject("Rating").AddComponent<CustomUniRateGUI>();
            var rating = new AppRating();
            Frames(1);
            Assert.DoesNotContain("Window: RATE THIS APP!!!", Engine.Drawn);

            rating.ShowPrompt();
            // Later is clicked while the prompt shows; two frames on, the window must be gone, yet
            // the next ShowPrompt brings it back, so Later only defers.
            Engine.QueueClick("Later");
            Frames(1);
            Frames(1);
            Assert.DoesNotContain("Window: RATE THIS APP!!!", Engine.Drawn);

            rating.ShowPrompt();
            Frames(1);
            Assert.Contains("Window: RATE THIS APP!!!", Engine.Drawn);
            Engine.QueueClick("Rate meh!");
            Frames(1);
            // Once the app is rated, ShowPrompt draws no window in the following frame, which the
            // check after DeclinePrompt confirms; all three choices are still logged.
            rating.ShowPrompt();
            Frames(1);
            rating.DeclinePrompt();

            Assert.DoesNotContain("Window: RATE THIS APP!!!", Engine.Drawn);
            Assert.Contains("UniRate: the user chose Remind", Output.ToString());
            Assert.Contains("UniRate: the user chose Rate", Output.ToString());
            Assert.Contains("UniRate: the user chose Decline", Output.ToString());
        }

        [Fact]
        public void PurchaseScreenListsItemsAndAPurchaseIsAnsweredUnpaid()
        {
            new GameObject("Shop").AddComponent<PRIVARAUnibillInit>();
            Frames(1);
            Assert.Contains("Label: Full book: Every page and game of the book - price = ", Engine.Drawn);
            Engine.QueueClick("Buy");
            Frames(1);

            Assert.Contains("Purchase of Full book failed.", Output.ToString());
            Assert.DoesNotContain("Label: Full book: Every page and game of the book", Engine.Drawn);
            Assert.Equal(0, Unibiller.GetPurchaseCount(Unibiller.AllPurchasableItems[0]));

            // Calling the billing service's success callback directly brings the label back and
            // raises the purchase count of the first item from 0 to 1.
            Unibiller.BillingService.onPurchaseSucceeded("fullbook");
            Frames(1);
            Assert.Contains("Label: Full book: Every page and game of the book", Engine.Drawn);
            Assert.Equal(1, Unibiller.GetPurchaseCount(Unibiller.AllPurchasableItems[0]));
        }

        [Fact]
        public void CheatKeyShowsAndHidesTheDebugOverlayWithFrameRateAndMemory()
        {
            // showGUI is static, so it is cleared first to keep an earlier test from leaving the
            // overlay on; with it off, nothing is drawn.
            CheatKey.showGUI = false;
            var debug = new GameObject("Debug");
            debug.AddComponent<CheatKey>();
            debug.AddComponent<DebugStats>();
            Frames(1);
            Assert.Empty(Engine.Drawn);

            // BackQuote toggles the overlay; 16 frames are stepped so a frame-rate figure exists
            // before it is read.
            Engine.QueueKey(KeyCode.BackQuote, true);
            Frames(16);
            Assert.Contains("Label: FPS: 30.00", Engine.Drawn);
            Assert.Contains(Engine.Drawn, d => d.StartsWith("Label: Total Memory Used: "));
            Engine.QueueClick("Show");
            Frames(16);
            Assert.Contains(Engine.Drawn, d => d.StartsWith("Label:   Used: ") && d.EndsWith(" MB"));
            // At half time scale the rate must still read 30.00, so it is measured in real rather
            // than scaled time.
            Time.timeScale = 0.5f;
            Frames(31);
            Assert.Contains("Label: FPS: 30.00", Engine.Drawn);

            Engine.QueueKey(KeyCode.BackQuote, true);
            Frames(1);
            Assert.Empty(Engine.Drawn);
        }
    }

    /// <summary>
    /// Each test gets its own log server and UDP target on system-chosen ports; the settings are
    /// then rewritten in pairs, each default line followed by the line that replaces it, so both
    /// loggers are on and aimed at those ports.
    /// </summary>
    public class RemoteLogTests : TestEngine
    {
        private readonly StandInServer _server;
        private readonly LogServer _logServer = new LogServer();
        private readonly UdpLogTarget _udpTarget = new UdpLogTarget(0);

        public RemoteLogTests()
        {
            _server = StartServer(_logServer);
            _udpTarget.Start();
            WriteSettings(
                "K9ServerLoggerEnabled false", "K9ServerLoggerEnabled true",
                "K9ServerLoggerHost http://127.0.0.1:8765/", string.Format("K9ServerLoggerHost http://127.0.0.1:{0}/", _server.Port),
                "K9UDPServerLoggerEnabled false", "K9UDPServerLoggerEnabled true",
                "K9UDPServerPort 8766", "K9UDPServerPort " + _udpTarget.Port);
        }

        /// <summary>
        /// Pumps frames 10 ms apart until done holds or 300 rounds (about three seconds) pass; it
        /// returns silently on a timeout, so callers still assert what they waited for.
        /// </summary>
        internal static void FramesUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void EntriesReachTheLogServerInTheirLogSetAndTheUdpTargetFilteredByLevel()
        {
            new GameObject("Bootstrap").AddComponent<PRIVARADebug>();
            PRIVARADebug.Log("Test.Early", LogLevel.Warning, "before the log set");
            // The first entry is awaited before the next ones, so all entries and the later
            // identity change share the one log set the server records.
            FramesUntil(() => _logServer.Entries.Any(e => (string)e["message"] == "before the log set"));
            PRIVARADebug.Log("Test.Later", LogLevel.Error, "after the log set");
            PRIVARADebug.LogDebug("Test.Detail", "too detailed for the server");
            // The identity is changed after entries were sent and is expected to update the
            // existing log set rather than start a second one.
            PRIVARADebug.UpdateServerLoggerIdentity("reader 7");
            FramesUntil(() => _logServer.Entries.Any(e => (string)e["message"] == "after the log set") &&
                _udpTarget.Messages.Any(m => (string)m["message"] == "too detailed for the server"));

            Assert.Single(_logServer.LogSets);
            Assert.All(_logServer.Entries, e => Assert.Equal(1, (int)e["logSetID"]));
            // The Debug entry reaches the UDP target but not the server, so the two targets filter
            // by different minimum levels.
            Assert.DoesNotContain(_logServer.Entries, e => (string)e["message"] == "too detailed for the server");
            Assert.Contains(_udpTarget.Messages, m => (string)m["message"] == "after the log set" && (int)m["level"] == (int)LogLevel.Error);
            FramesUntil(() => (string)_logServer.LogSets[0]["identity"] == "reader 7");
            Assert.Equal("reader 7", (string)_logServer.LogSets[0]["identity"]);
        }

        [Fact]
        public void UdpLoggerGivesUpWhenTheUdpTargetIsOffline()
        {
            // The UDP target is closed before the logger starts, so nothing answers on its port;
            // the logger must report that it cannot get a LogSetID and still write entries
            // locally.
            _udpTarget.Dispose();
            new GameObject("Bootstrap").AddComponent<PRIVARADebug>();
            PRIVARADebug.Log("Test.First", LogLevel.Warning, "no log set yet");
            PRIVARADebug.Log("Test.Second", LogLevel.Warning, "still no log set");
            Thread.Sleep(500);
            PRIVARADebug.Log("Test.After", LogLevel.Error, "still logging");
            Frames(5);

            Assert.Contains("PRIVARADebug cannot get a LogSetID", Output.ToString());
            Assert.Contains("Test.After - still logging", Output.ToString());
        }

        public override void Dispose()
        {
            base.Dispose();
            // The logger keeps its senders in private static fields that outlive this test;
            // clearing them by reflection keeps the next test from reusing senders aimed at ports
            // closed here.
            foreach (string logger in new[] { "_serverLogger", "_udpSend" })
            {
                typeof(PRIVARADebug).GetField(logger, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }

            _server.Dispose();
            _udpTarget.Dispose();
        }
    }
}
