/*
 * Opens the book through the program's own start path and checks loading the requested page,
 * turning pages by touch, next and previous lookups by page type, the table of contents, mini-game
 * unlocking and the book data lookups. A second part checks room bundles for the page past the
 * initial build. The constructor clears the book data singleton so each test reads it anew, and
 * OpenBook must run before any navigation. Page indexes are zero-based, so index 3 is Page04 and
 * index 8 is Page09, the last page.
 */
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityHelpers.AssetBundling;
using PRIVARA.iBook;
using PRIVARA.iBook.BI;
using PRIVARA.iBook.MiniGames.GameLoader;
using PRIVARA.iBook.UI;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    /// <summary>
    /// The book as the start builds it: its pages and chapters from Resources/BookData, opened by
    /// the scene loader, which loads each page as a level.
    /// </summary>
    public class BookTests : TestEngine
    {
        public BookTests()
        {
            // Sets the private static _instance to null so the next BookStaticData.Instance builds
            // a new object, and page state from an earlier test does not carry over.
            typeof(BookStaticData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Creates the audio controller first, then the UI root and the book. It runs three frames
        /// so the requested page has loaded before the caller checks it.
        /// </summary>
        internal static SceneLoader OpenBook()
        {
            Program.CreateAudioController();
            var sceneLoader = Program.CreateBook(Program.CreateUIRoot());
            Frames(3);
            return sceneLoader;
        }

        private static PlayMakerFSM Machine(string name, params FsmState[] states)
        {
            var machine = new GameObject(name).AddComponent<PlayMakerFSM>();
            machine.Fsm.States = states;
            return machine;
        }

        [Fact]
        public void BookOpensOnTheRequestedPageAndTellsThePageWhenItIsReady()
        {
            // RequestedPage 3 is the zero-based index of Page04; opening the book must consume
            // this key.
            PlayerPrefs.SetInt("RequestedPage", 3);
            var leftBehind = new GameObject("Bootstrap scene object");
            var sceneLoader = OpenBook();
            var ready = new EnsureSceneReadyAction();
            // The ready action must wait for the loader: it is unfinished after one frame and
            // finished ten frames later.
            Machine("Page04 text", new FsmState("Wait", ready));
            Frames(1);
            bool readyAtOnce = ready.Finished;
            Frames(10);

            Assert.False(readyAtOnce);
            Assert.True(ready.Finished);
            Assert.Equal("Page04", Application.loadedLevelName);
            Assert.Equal(3, BookStaticData.Instance.CurrentPageIndex);
            Assert.False(PlayerPrefs.HasKey("RequestedPage"));
            // The bootstrap object is destroyed by the level load, so it compares equal to null.
            Assert.True(leftBehind == null);
            Assert.NotNull(GameObject.Find("BackgroundContentCamera"));
            Assert.True(sceneLoader != null);
        }

        [Fact]
        public void TappingThePageTurnsToTheNextOneAndGoingBackReturnsToThePreviousOne()
        {
            var sceneLoader = OpenBook();
            // With the camera at z −10 facing the origin, the origin's screen point lands on the
            // page's box collider there.
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 0f, -10f);
            new GameObject("Page", typeof(BoxCollider), typeof(LoadPageOnTouchOrClick));
            Engine.QueueTouch(Camera.main.WorldToScreenPoint(Vector3.zero), TouchPhase.Ended);
            Frames(3);
            string turned = Application.loadedLevelName;
            // The bookmark holds 1, the zero-based index of Page02.
            int bookmark = ReaderManager.CurrentReader.Settings.BookmarkPage;
            sceneLoader.LoadPreviousPage();
            Frames(3);

            Assert.Equal("Page02", turned);
            Assert.Equal(1, bookmark);
            Assert.Equal("Page01", Application.loadedLevelName);
            Assert.Equal(0, BookStaticData.Instance.LastNavigatedPageIndex);
            // The analytics event is written to output as one line holding the event name and a
            // JSON body that names the page reached.
            Assert.Contains(Output.ToString().Split('\n'), l => l.Contains("customEvent LoadPreviousPage") && l.Contains("{\"CurrentPageName\":\"Page01\""));
        }

        [Fact]
        public void NextAndPreviousPagesAreTheNearestOfTheirType()
        {
            var sceneLoader = OpenBook();
            var pages = BookStaticData.Instance.Pages;

            // From Page01, the nearest later page with a mini-game is index 2 and the nearest
            // chapter page is index 3.
            Assert.Same(pages[2], sceneLoader.GetNextPage(PageData.PageTypeFlag.HasMinigame));
            Assert.Same(pages[3], sceneLoader.GetNextPage(PageData.PageTypeFlag.ChapterPage));
            Assert.False(sceneLoader.IsPreviousPageAvailable());
            // Index 8 is the last page, so no next page exists of any type. Looking back, index 2
            // is still the nearest mini-game page and index 7 is the plain previous page.
            sceneLoader.LoadPage(8);
            Assert.False(sceneLoader.IsNextPageAvailable(PageData.PageTypeFlag.None));
            Assert.Same(pages[2], sceneLoader.GetPreviousPage(PageData.PageTypeFlag.HasMinigame));
            Assert.Same(pages[7], sceneLoader.GetPreviousPage());
        }

        [Fact]
        public void TableOfContentsListsThePagesOfEachChapterAndOpensTheChosenOne()
        {
            OpenBook();
            var navigation = new LoadingPageFromNavigationAction();
            Machine("Navigation", new FsmState("Open", navigation));
            var contents = new GameObject("TableOfContents").AddComponent<TableOfContentsView>().ViewModel;
            Frames(1);
            // The navigation action must stay unfinished until a page is chosen from the contents.
            bool finishedBeforeChoice = navigation.Finished;
            var pages = contents.PagesPreviewCollection;
            // Each entry reads chapter, thumbnail and zero-based page index; Page01, Page04 and
            // Page06 are not listed.
            var listed = pages.Items.Select(p => p.ChapterName + " " + p.Image + " " + p.ContentIndex).ToArray();
            // After two steps through the preview pages, the first visible item is Page05 in
            // chapter 2, which also becomes the contents' chapter name.
            pages.GoNext();
            pages.GoNext();
            pages.VisiblePage.SelectItem(0);
            Frames(3);

            Assert.Equal(new[] { "1 page02_icon 1", "1 page03_icon 2", "2 page05_icon 4", "3 page07_icon 6", "3 page08_icon 7", "3 page09_icon 8" }, listed);
            Assert.Equal("2", contents.ChapterName);
            Assert.Equal("Page05", Application.loadedLevelName);
            Assert.False(finishedBeforeChoice);
            Assert.True(navigation.Finished);
        }

        [Fact]
        public void GamePlayedOnAPageUnlocksItsThumbnailAndStartsWithItsSessionWhenThePageLoadsAgain()
        {
            var sceneLoader = OpenBook();
            // Index 2 is Page03, the mini-game page; playing its game and then reloading the page
            // must unlock the mini-game thumbnail.
            sceneLoader.LoadPage(2);
            Frames(1);
            ReaderManager.CurrentReader.PlayGame(MiniGameName.GigglePigs);
            sceneLoader.ReloadPage();
            Frames(1);
            // The game machine starts in Waiting, and within ten frames the MiniGameEntry
            // component must send Start so that it reaches Playing.
            var game = Machine("GigglePigs", new FsmState("Waiting") { Transitions = new[] { new FsmTransition("Start", "Playing") } }, new FsmState("Playing"));
            game.gameObject.AddComponent<MiniGameEntry>();
            game.gameObject.AddComponent<GigglePigsGameBI>();
            Frames(10);
            // Stopping all sessions writes the session record to output, with the game name, a
            // zero duration and the page as the access type.
            PRIVARAMiniGameBI.EnsureAllSessionsStopped();

            Assert.Equal("Playing", game.Fsm.ActiveStateName);
            Assert.Equal(MiniGameName.GigglePigs, GameLoader.Instance.LastGameDialogShown);
            Assert.True(sceneLoader.InPlaySequence);
            Assert.Equal("page03_icon_minigame", BookStaticData.Instance.Pages[2].ThumbnailName);
            Assert.Contains("\"Name\":\"TickleGigglePigs\",\"Duration\":\"0\",\"AccessType\":\"Page03\"", Output.ToString());
        }

        [Fact]
        public void BookDataFindsPagesChaptersAndScenesByName()
        {
            // No book is opened here; every lookup goes through Instance alone.
            var book = BookStaticData.Instance;
            var page05 = book.GetPage("Page05");

            Assert.Equal(4, book.GetPageIndex(page05));
            // An unknown name gives −1, and index 9, one past the last page, gives a marker name
            // rather than an exception.
            Assert.Equal(-1, book.GetPageIndex("Page10"));
            Assert.Equal("InvalidSceneIndex", book.GetPageName(9));
            Assert.Equal(0, book.GetFirstNavigatablePageIndex());
            Assert.Equal(1, book.GetChapterIndex(page05));
            Assert.Equal("chapter02", book.GetChapter(page05).ThumbnailName);
            Assert.Equal("page05_icon", page05.ThumbnailName);
            // The initial build holds the bootstrap scene, Page01 to Page08 and two game scenes;
            // Page09 is not in it.
            Assert.Equal(new[] { "Bootstrap", "Page01", "Page02", "Page03", "Page04", "Page05", "Page06", "Page07", "Page08", "GigglePigs", "SilverWingFlyer" }, book.SceneNamesInInitialBuild);
            Assert.NotNull(book.BookThumbAtlas.GetSprite("page03_icon_minigame"));
        }
    }

    public partial class BundleTests
    {
        [Fact]
        public void AutoDownloaderResumesPrefetchingAtTheBundleItHadReachedThenPrefetchesTheRoomsPastTheInitialBuild()
        {
            // Starting at saved asset index 1, the downloader must fetch props and not characters.
            // It then prefetches rooms until the room index reaches 9, and Page09's bundle is the
            // only room bundle served.
            PlayerPrefs.SetInt("_currentAssetIndex", 1);
            var bootstrap = new GameObject("Bootstrap");
            bootstrap.AddComponent<AssetManager>();
            bootstrap.AddComponent<AutoDownloader>();
            FramesUntil(() => PlayerPrefs.GetInt("_currentRoomIndex") == 9);

            Assert.Contains("StandaloneWindows/props.unity3d", _cdn.Served);
            Assert.DoesNotContain("StandaloneWindows/characters.unity3d", _cdn.Served);
            Assert.Equal(new[] { "StandaloneWindows/SD/Page09.unity3d" }, _cdn.Served.Where(p => p.Contains("/SD/")));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PagePastTheInitialBuildOpensFromItsRoomBundleOrWithTheShippedSettingsAsALevel(bool remote)
        {
            if (!remote)
            {
                // When not remote, WriteSettings runs first. Page09 must then load without its
                // room bundle being served and without the Page09Room object.
                WriteSettings();
            }

            // Index 8 requests Page09, the one page outside the initial build.
            PlayerPrefs.SetInt("RequestedPage", 8);
            BookTests.OpenBook();
            FramesUntil(() => Application.loadedLevelName == "Page09");

            Assert.Equal("Page09", Application.loadedLevelName);
            Assert.Equal(remote, _cdn.Served.Contains("StandaloneWindows/SD/Page09.unity3d"));
            Assert.Equal(remote, GameObject.Find("Page09Room") != null);
        }
    }
}
