/*
 * A view model holds the reader name, a bookmark thumbnail name and a restart thumbnail name, with
 * restart, continue and change-reader commands forwarded to callbacks. BookmarkView fills these
 * from BookStaticData and ReaderManager each time its UI object is enabled. It wires continue to
 * load the reader's bookmarked page and restart to load the first navigatable page. In a debug
 * build with isTestEnabled it sets fixed text and wires neither command.
 */
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
    public class BookmarkViewModel : EZData.Context
    {
        private readonly EZData.Property<string> _privateReaderTextProperty = new EZData.Property<string>();
        private readonly EZData.Property<string> _privateBookmarkImageProperty = new EZData.Property<string>();
        private readonly EZData.Property<string> _restartImageProperty = new EZData.Property<string>();


        public System.Action onRestartStory;
        public System.Action onContinueStory;
        public System.Action onChangeReader;

        public EZData.Property<string> ReaderTextProperty { get { return _privateReaderTextProperty; } }
        public string ReaderText { get { return ReaderTextProperty.GetValue(); } set { ReaderTextProperty.SetValue(value); } }

        public EZData.Property<string> BookmarkImageProperty { get { return _privateBookmarkImageProperty; } }
        public string BookmarkImage { get { return BookmarkImageProperty.GetValue(); } set { BookmarkImageProperty.SetValue(value); } }

        public EZData.Property<string> RestartImageProperty { get { return _restartImageProperty; } }
        public string RestartImage { get { return RestartImageProperty.GetValue(); } set { RestartImageProperty.SetValue(value); } }

        public void RestartStory()
        {
            onRestartStory?.Invoke();
        }
        public void ContinueStory()
        {
            onContinueStory?.Invoke();
        }
        public void ChangeReader()
        {
            // Sent before onChangeReader runs, so it carries the id of the reader current at click
            // time. It is sent even when no handler is attached.
            TRCBI.SendActiveReaderChanged(ReaderManager.CurrentReader.ReaderId);
            onChangeReader?.Invoke();
        }

    }

    public class BookmarkView : UIView<BookmarkViewModel>
    {
        public bool isTestEnabled = false;

        protected override void Start()
        {
            base.Start();

            if (isTestEnabled && Debug.isDebugBuild)
            {
                // Test values only. In this branch onContinueStory and onRestartStory get no
                // handler, so those commands do nothing.
                ViewModel.BookmarkImage = "CH2";
                ViewModel.ReaderText = "username";
            }
            else
            {
                UIObject.OnUISystemObjectEnabled += (UISystemObject uiObject) =>
                {
                    UpdateData();
                };

                // Continue opens the reader's bookmarked page; restart opens the first navigatable one.
                ViewModel.onContinueStory += () => SceneLoader.Instance.LoadPage(ReaderManager.CurrentReader.Settings.BookmarkPage);
                ViewModel.onRestartStory += () => SceneLoader.Instance.LoadPage(BookStaticData.Instance.GetFirstNavigatablePageIndex());
            }
        }

        private void UpdateData()
        {
            // The restart thumbnail comes from the chapter holding the first navigatable page,
            // which is the page onRestartStory loads.
            string restartImageName = BookStaticData.Instance.GetChapter(BookStaticData.Instance.GetFirstNavigatablePage()).ThumbnailName;
            int nBookMarkIndex = ReaderManager.CurrentReader.Settings.BookmarkPage;
            // BookmarkPage is used directly as an index into Pages, so it must lie inside that
            // list's range.
            string strBookMarkImageName = BookStaticData.Instance.GetChapter(BookStaticData.Instance.Pages[nBookMarkIndex]).ThumbnailName;
            // If the atlas has no sprite under the chapter's thumbnail name, "account_unlinked" is
            // bound instead, so the image always names an existing sprite.
            ViewModel.RestartImage = BookStaticData.Instance.BookThumbAtlas.GetSprite(restartImageName) != null ? restartImageName : "account_unlinked";
            ViewModel.BookmarkImage = BookStaticData.Instance.BookThumbAtlas.GetSprite(strBookMarkImageName) != null ? strBookMarkImageName : "account_unlinked";
            ViewModel.ReaderText = ReaderManager.CurrentReader.ReaderName;
        }
    }
}
