/*
 * Checks what the app does at start when a previous run has stored readers. One test drives the
 * application manager through a session, a pause and a quit, then reads the log and the saved
 * prefs. The other shows the bookmark view for a stored reader and follows both of its buttons.
 * Each test writes prefs first and then calls Restart, so the start reads them back from storage.
 */
using System.Linq;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using PRIVARA.iBook.BI;
using PRIVARA.iBook.UI;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    /// <summary>
    /// The app as the start builds it, with the readers a previous run stored: the book and the
    /// application manager.
    /// </summary>
    public class StartTests : ReaderTestEngine
    {
        [Fact]
        public void ApplicationRunsTheSessionWithTheReadersAudioAndSavesThePrefsOnPauseAndQuit()
        {
            // Audio is turned off and saved before the restart, so the volumes read after startup
            // must come from the stored prefs.
            ReaderManager.CurrentReader.Settings.MusicOn = false;
            ReaderManager.CurrentReader.Settings.NarrationOn = false;
            ReaderManager.UpdatePrefs();
            Restart();
            Program.CreateBook(GameObject.Find("UI Root"));
            new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
            Frames(35);
            // Both volumes are sampled only after 35 frames of startup, and both are expected to
            // be 0.
            float[] volumes = { AudioController.GetCategory("Music").Volume, AudioController.GetCategory("VoiceOver").Volume };
            // This change is made after startup and just before the pause, so finding it in the
            // guest prefs read next shows that pausing writes them.
            ReaderManager.CurrentReader.Settings.InteractionOn = false;
            Engine.Pause(true);
            string paused = PlayerPrefs.GetString(ReaderConstants.GuestKey);
            Engine.Pause(false);
            new GameObject("BI").AddComponent<GigglePigsGameBI>().StartSession("Book", 0);
            // This is changed just before Quit, so the last assertion on the guest prefs shows
            // that quitting saves them.
            ReaderManager.CurrentReader.Settings.HasToShowTutorial = false;
            Engine.Quit();

            // Log lines become a sequence of tokens. The order of the checks matters: a line is
            // tested for the page stop and the mini-game session before start, and any other kept
            // line counts as stop.
            string[] calls = Output.ToString().Split('\n')
                .Where(l => l.Contains("Kontagent: startSession") || l.Contains("Kontagent: stopSession") || l.Contains("SESSION STOP") || l.Contains("MiniGameSession"))
                .Select(l => l.Contains("SESSION STOP") ? "page" : l.Contains("MiniGameSession") ? "game" : l.Contains("startSession") ? "start" : "stop").ToArray();
            Assert.Equal(new[] { 0f, 0f }, volumes);
            Assert.Contains("\"InteractionOn\":false", paused);
            // This is the order the tokens above are expected to take over the whole run.
            Assert.Equal(new[] { "start", "page", "stop", "start", "game" }, calls);
            Assert.Contains("Kontagent: sendDeviceInformation", Output.ToString());
            Assert.Contains("\"HasToShowTutorial\":false", PlayerPrefs.GetString(ReaderConstants.GuestKey));
        }

        [Fact]
        public void BookmarkViewShowsTheReadersBookmarkAndContinuesThereOrRestartsTheBook()
        {
            ReaderManager.CreateReader("Anna");
            // Page 6 is stored here. The assertions expect the view to show chapter03 and Continue
            // to load level Page07.
            ReaderManager.GetReader("Anna").Settings.BookmarkPage = 6;
            ReaderManager.UpdatePrefs();
            Restart();
            var uiRoot = GameObject.Find("UI Root");
            Program.CreateBook(uiRoot);
            Frames(3);
            ReaderManager.SetCurrentReader("Anna");
            var view = new GameObject("Bookmark").AddComponent<BookmarkView>();
            view.transform.SetParent(uiRoot.transform, false);
            // The child names given here are the same ones clicked below.
            view.UIObjectPrefab = Prefab("Bookmark", "ContinueStory", "RestartStory");
            // The view starts hidden, so that Show is what brings it up. The view model is read
            // only after 15 frames.
            view.UIState = ObjectState.Hidden;
            Frames(2);
            view.Show();
            Frames(15);
            string[] shown = { view.ViewModel.ReaderText, view.ViewModel.BookmarkImage, view.ViewModel.RestartImage };

            Click(view, "ContinueStory");
            Frames(3);
            // The level name is captured between the two clicks because the restart click replaces
            // it.
            string continued = Application.loadedLevelName;
            Click(view, "RestartStory");
            Frames(3);

            Assert.Equal(new[] { "Anna", "chapter03", "chapter01" }, shown);
            Assert.Equal("Page07", continued);
            Assert.Equal("Page01", Application.loadedLevelName);
        }
    }
}
