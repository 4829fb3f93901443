/*
 * Fills the table of contents' paged thumbnail collection and turns thumbnail selection into page
 * navigation. Start first applies the inspector paging options. It then adds one entry per page:
 * made-up chapters in a debug-build test setup, otherwise each chapter's navigable, non-chapter
 * pages from BookStaticData. Every chapter is padded with invalid entries up to a multiple of
 * VisiblePageSize. The chapter label is taken from the first visible entry, and selecting an entry
 * posts a loading event and loads that entry's ContentIndex.
 */
using UnityEngine;
using EZData;

using PRIVARA.Common.EventSystem;
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.iBook.UI
{
    public class TableOfContentsView : UIView<TableOfContentsViewModel>
    {
        public bool isTestEnabled = false;
        /// <summary>
        /// Despite the test prefix, this field and the next one, together with testVisiblePageSize,
        /// configure the collection in both setups.
        /// </summary>
        public bool isTestPageByPageScroll = false;
        public bool isTestNavigationCyclic = false;
        public int testPagesToAdd = 1;
        public int testVisiblePageSize = 1;

        protected override void Start()
        {
            base.Start();

            if (isTestEnabled && Debug.isDebugBuild)
            {
                ViewModel.PagesPreviewCollection.VisiblePageSize = testVisiblePageSize;
                ViewModel.PagesPreviewCollection.IsPageByPageScroll = isTestPageByPageScroll;
                ViewModel.PagesPreviewCollection.IsNavigationCyclic = isTestNavigationCyclic;
                ViewModel.PagesPreviewCollection.VisiblePage.OnSelectionChange += PagesPreviewCollection_OnSelectionChange;

                // Add some test data here..
                int localDataSize = ViewModel.PagesPreviewCollection.VisiblePageSize;
                // Made-up chapter lengths; entries beyond each length are padding.
                int[] numberOfPagesPerChapter = {12, 8, 9, 20, 12, 1};

                // Add chapters test pages
                for (int chapterIndex = 0; chapterIndex < numberOfPagesPerChapter.Length; ++chapterIndex)
                {
                    // Rounds the chapter's page count up to whole visible pages: with
                    // VisiblePageSize 4, 9 pages become 4 * (2 + 1) = 12 entries, and the last 3
                    // are marked invalid.
                    int pages = numberOfPagesPerChapter[chapterIndex];
                    // Array any proper page size..
                    int numberOfPagesToCreate = localDataSize * (pages / localDataSize + (pages % localDataSize > 0 ? 1 : 0));
                    for (int pageIndex = 0; pageIndex < numberOfPagesToCreate; ++pageIndex)
                    {
                        // Index is the entry's position in the whole collection. Image cycles
                        // page01_icon to page100_icon by in-chapter index, and ContentIndex is
                        // that in-chapter index, not a book page.
                        ViewModel.PagesPreviewCollection.Add(
                            new PagePreviewViewModel()
                            {
                                Index = ViewModel.PagesPreviewCollection.Count,
                                Image = string.Format("page{0:D2}_icon", (pageIndex % 100) + 1),
                                IsValid = (pageIndex < numberOfPagesPerChapter[chapterIndex]),
                                ChapterName = string.Format("Chapter {0}", chapterIndex + 1),
                                ContentIndex = pageIndex
                            }
                        );
                    }
                }

                // Sets the chapter label once from the initial visible page, before any selection
                // change.
                UpdateChapterProperties();

                ViewModel.PagesPreviewCollection.PagesBookmarksCollection.OnSelectionChange += UpdateChapterProperties;
            }
            else
            {
                ViewModel.PagesPreviewCollection.VisiblePageSize = testVisiblePageSize;
                ViewModel.PagesPreviewCollection.IsPageByPageScroll = isTestPageByPageScroll;
                ViewModel.PagesPreviewCollection.IsNavigationCyclic = isTestNavigationCyclic;

                ViewModel.PagesPreviewCollection.VisiblePage.OnSelectionChange += PagesPreviewCollection_OnSelectionChange;

                int localDataSize = ViewModel.PagesPreviewCollection.VisiblePageSize;
                foreach (var chapterData in BookStaticData.Instance.Chapters)
                {
                    // The number of thumbnails added for this chapter decides how much padding follows.
                    int pages = 0;

                    // Only navigable pages that are not chapter pages get a thumbnail.
                    for (int pageIndex = 0; pageIndex < chapterData.ChapterPages.Count; ++pageIndex)
                    {
                        PageData page = chapterData.ChapterPages[pageIndex];
                        if (page.IsFlagSet(PageData.PageTypeFlag.NavigatablePage) && !page.IsFlagSet(PageData.PageTypeFlag.ChapterPage))
                        {
                            string thunailName = page.ThumbnailName;
                            ++pages;
                            // Falls back to the account_unlinked sprite name when the thumbnail
                            // atlas lacks the page's sprite; ContentIndex holds the book-wide page
                            // index that selection later loads.
                            ViewModel.PagesPreviewCollection.Add(
                                new PagePreviewViewModel()
                                {
                                    Index = ViewModel.PagesPreviewCollection.Count,
                                    Image = BookStaticData.Instance.BookThumbAtlas.GetSprite(thunailName) != null ? thunailName : "account_unlinked",
                                    IsValid = true,
                                    ChapterName = chapterData.ChapterNumber.ToString(),
                                    ContentIndex = BookStaticData.Instance.GetPageIndex(page)
                                }
                            );
                        }
                    }

                    // Array any proper page size..
                    int numberOfPagesToCreate = localDataSize * (pages / localDataSize + (pages % localDataSize > 0 ? 1 : 0));

                    // Add empty thumbnails to fill the page..
                    for (int pageIndex = pages; pageIndex < numberOfPagesToCreate; ++pageIndex)
                    {
                        // Padding entries set only IsValid and leave the other values at their
                        // defaults. Padding keeps each chapter's first entry at a multiple of
                        // VisiblePageSize, for example 0 then 12 with size 4 and a 9-page first
                        // chapter. A chapter with no qualifying pages adds nothing.
                        ViewModel.PagesPreviewCollection.Add(
                            new PagePreviewViewModel()
                            {
                                IsValid = false
                            }
                        );
                    }
                }
                UpdateChapterProperties();

                ViewModel.PagesPreviewCollection.PagesBookmarksCollection.OnSelectionChange += UpdateChapterProperties;
            }
        }

        // Refresh the TOC thumbnails of pages that have a minigame
        public void RefreshTOC()
        {
            // Re-resolves the image only for entries whose page carries the HasMinigame flag,
            // using the same atlas check and fallback as Start; other thumbnails stay unchanged.
            foreach (var page in ViewModel.PagesPreviewCollection.Items)
            {
                var data = BookStaticData.Instance.GetPage(BookStaticData.Instance.GetPageName(page.ContentIndex));
                if (data.IsFlagSet(PageData.PageTypeFlag.HasMinigame))
                {
                    var thunailName = data.ThumbnailName;
                    page.Image = BookStaticData.Instance.BookThumbAtlas.GetSprite(thunailName) != null ? thunailName : "account_unlinked";
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Detaches the navigation handler attached in Start.
            ViewModel.PagesPreviewCollection.VisiblePage.OnSelectionChange -= PagesPreviewCollection_OnSelectionChange;
        }

        private void PagesPreviewCollection_OnSelectionChange()
        {
            // -1 means nothing is selected, so there is nothing to load.
            if (ViewModel.PagesPreviewCollection.VisiblePage.SelectedIndex == -1)
            {
                return;
            }

            int pageIndex = ViewModel.PagesPreviewCollection.VisiblePage.SelectedItem.ContentIndex;
            if (pageIndex != -1)
            {
                // The loading event is posted before the load request.
                this.PostEvent(new LoadingPageEventFromNavigation());
                SceneLoader.Instance.LoadPage(pageIndex, true);
            }
        }

        /// <summary>
        /// Takes the label from the first item of the visible page, or uses an empty string when
        /// the visible page has no items.
        /// </summary>
        private void UpdateChapterProperties()
        {
            if (ViewModel.PagesPreviewCollection.VisiblePage.Count > 0)
            {
                ViewModel.ChapterName = ViewModel.PagesPreviewCollection.VisiblePage.GetItem(0).ChapterName;
            }
            else
            {
                ViewModel.ChapterName = string.Empty;
            }
        }
    }
}
