/*
 * Keeps a full list in the base collection and mirrors a window of VisiblePageSize items, starting
 * at _cursorItemIndex, into VisiblePage for binding. Insert, remove and clear events on the full
 * list patch the window in place. GoNext, GoPrev, PageIndex changes, bookmark selection and page
 * size changes move the cursor and rebuild the window through UpdateData. After every change
 * OnVisiblePageChaged refreshes the prev/next flags, page count, 1-based page and item indexes and
 * the bookmark list, then re-applies the fixed selection. Inside item handlers _countUpdatedDelta
 * makes CountUpdated count the item being inserted or leave out the one being removed.
 */
using EZData;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NDataExtensions
{
    /// <summary>
    /// The full list is built with autoSelect off; the autoSelect argument applies only to
    /// VisiblePage.
    /// </summary>
    public class PagedCollection<T> : Collection<T> where T : Context
    {
        private const int DEFAULT_WINDOW_ITEMS_COUNT = 1;
        private const bool DEFAULT_AUTOSELECT = false;

        /// <summary>
        /// One entry per page, holding a 1-based page number, so a view can list pages and pick one
        /// by selection.
        /// </summary>
        public class PageBookmark : Context
        {
            private readonly Property<int> _privateIndexProperty = new Property<int>();
            public Property<int> IndexProperty { get { return _privateIndexProperty; } }
            public int Index { get { return IndexProperty.GetValue(); } set { IndexProperty.SetValue(value); } }
        }

        private readonly Property<bool> _privateIsNextEnabledProperty = new Property<bool>();

        private readonly Property<bool> _privateIsPrevEnabledProperty = new Property<bool>();

        private readonly Property<int> _privateVisiblePageSizeProperty = new Property<int>();

        private readonly Property<bool> _privateIsPageByPageScrollProperty = new Property<bool>();

        private readonly Property<bool> _privateIsNavigationCyclicProperty = new Property<bool>();

        /// <summary>
        /// Starts at -1, and SelectedFixedItem acts only on values above 0, so by default nothing
        /// in the window is selected automatically.
        /// </summary>
        private readonly Property<int> _privateVisiblePageFixedSelectedIndexProperty = new Property<int>(-1);

        /// <summary>
        /// 1-based page number; 0 only when there are no pages.
        /// </summary>
        private readonly Property<int> _privatePageIndexProperty = new Property<int>();

        private readonly Property<int> _privatePagesCountProperty = new Property<int>();

        private readonly Collection<PageBookmark> _privatePagesBookmarkCollection = new Collection<PageBookmark>(autoSelect: false);

        private readonly Property<int> _privateItemIndexProperty = new Property<int>();

        /// <summary>
        /// Gets only items taken from the full list; it is cleared and refilled, never edited by
        /// callers through this class.
        /// </summary>
        private readonly Collection<T> _privateVisiblePage;

        /// <summary>
        /// Index in the full list of the first item shown in VisiblePage.
        /// </summary>
        private int _cursorItemIndex;

        /// <summary>
        /// Non-zero only while an item handler runs (+1 insert, -1 remove, -Count clear); it also
        /// makes IsUpdating true, which stops UpdateData from rebuilding the window mid-patch.
        /// </summary>
        private int _countUpdatedDelta;

        /// <summary>
        /// Re-entry guard: setting PageIndex or selecting a bookmark inside UpdatePagesProperties
        /// raises handlers that would otherwise call back into it.
        /// </summary>
        private bool _isUpdatingPagesProperties;

        public PagedCollection() : this(DEFAULT_WINDOW_ITEMS_COUNT)
        {
        }

        public PagedCollection(int visibleItemsCount) : this(visibleItemsCount, DEFAULT_AUTOSELECT)
        {
        }

        public PagedCollection(bool autoSelect) : this(DEFAULT_WINDOW_ITEMS_COUNT, autoSelect)
        {
        }

        /// <summary>
        /// Handlers are attached before each value is assigned so that assignments which raise
        /// OnChange run them; the page size handler resets the cursor and fills the window.
        /// </summary>
        public PagedCollection(int visibleItemsCount, bool autoSelect) : base(false)
        {
            _privateVisiblePage = new Collection<T>(autoSelect);

            VisiblePageSizeProperty.OnChange += OnVisiblePageSizeChange;
            VisiblePageFixedSelectedIndexProperty.OnChange += OnVisiblePageFixedSelectedIndexOnChange;
            VisiblePageSize = visibleItemsCount;

            IsPageByPageScroll = true;

            IsNavigationCyclicProperty.OnChange += OnVisiblePageChaged;
            IsNavigationCyclic = false;

            PageIndexProperty.OnChange += OnPageIndexChange;
            PageIndex = 0;
            PagesBookmarksCollection.OnSelectionChange += OnPageBookmarkSelected;

            _cursorItemIndex = 0;

            OnItemInsert += OnItemInsertDelegate;
            OnItemRemove += OnItemRemoveDelegate;
            OnItemsClear += OnItemsClearDelegate;
            OnItemsReorder += OnItemsReorderDelegate;
        }

        public Collection<T> VisiblePage { get { return _privateVisiblePage; } }

        public Property<bool> IsNextEnabledProperty { get { return _privateIsNextEnabledProperty; } }
        public bool IsNextEnabled { get { return IsNextEnabledProperty.GetValue(); } set { IsNextEnabledProperty.SetValue(value); } }

        public Property<bool> IsPrevEnabledProperty { get { return _privateIsPrevEnabledProperty; } }
        public bool IsPrevEnabled { get { return IsPrevEnabledProperty.GetValue(); } set { IsPrevEnabledProperty.SetValue(value); } }



        public Property<int> VisiblePageSizeProperty { get { return _privateVisiblePageSizeProperty; } }
        public int VisiblePageSize { get { return VisiblePageSizeProperty.GetValue(); } set { VisiblePageSizeProperty.SetValue(value); } }

        public Property<bool> IsPageByPageScrollProperty { get { return _privateIsPageByPageScrollProperty; } }
        public bool IsPageByPageScroll { get { return IsPageByPageScrollProperty.GetValue(); } set { IsPageByPageScrollProperty.SetValue(value); } }

        public Property<bool> IsNavigationCyclicProperty { get { return _privateIsNavigationCyclicProperty; } }
        public bool IsNavigationCyclic { get { return IsNavigationCyclicProperty.GetValue(); } set { IsNavigationCyclicProperty.SetValue(value); } }

        public Property<int> VisiblePageFixedSelectedIndexProperty { get { return _privateVisiblePageFixedSelectedIndexProperty; } }
        public int VisiblePageFixedSelectedIndex {
            get { return VisiblePageFixedSelectedIndexProperty.GetValue(); } set { VisiblePageFixedSelectedIndexProperty.SetValue(value); } }

        public Property<int> PageIndexProperty { get { return _privatePageIndexProperty; } }
        public int PageIndex { get { return PageIndexProperty.GetValue(); } set { PageIndexProperty.SetValue(value); } }

        public Property<int> PagesCountProperty { get { return _privatePagesCountProperty; } }
        public int PagesCount { get { return PagesCountProperty.GetValue(); } set { PagesCountProperty.SetValue(value); } }

        public Collection<PageBookmark> PagesBookmarksCollection { get { return _privatePagesBookmarkCollection; } }

        public Property<int> ItemIndexProperty { get { return _privateItemIndexProperty; } }
        public int ItemIndex { get { return ItemIndexProperty.GetValue(); } set { ItemIndexProperty.SetValue(value); } }

        private int CountUpdated { get { return Count + _countUpdatedDelta; } }

        private bool IsUpdating { get { return (_countUpdatedDelta != 0); } }

        /// <summary>
        /// Acts only when UpdateNavigation has enabled the direction, then moves the cursor by a
        /// page or an item and rebuilds the window.
        /// </summary>
        public void GoNext()
        {
            if (IsNextEnabled)
            {
                IncreaseCursorItemIndex();
                UpdateData();
            }
        }

        public void GoPrev()
        {
            if (IsPrevEnabled)
            {
                DecreaseCursorItemIndex();
                UpdateData();
            }
        }

        /// <summary>
        /// Example: cursor 4, size 4, insert at 5 gives slot 1; the window grows to five items, so
        /// its last one is dropped. An insert outside the window while scrolling by item, before
        /// the cursor, shifts the cursor so the same items stay shown.
        /// </summary>
        private void OnItemInsertDelegate(int position, Context insertedItem)
        {
            _countUpdatedDelta = 1;

            var visiblePagePosition = ConvertItemIndexToVisiblePageIndex(position);
            if (visiblePagePosition != -1)
            {
                VisiblePage.Insert(visiblePagePosition, insertedItem as T);

                if (VisiblePage.Count > VisiblePageSize)
                {
                    VisiblePage.Remove(VisiblePage.Count - 1);
                }
            }
            else if (!IsPageByPageScroll && position < _cursorItemIndex)
            {
                ++_cursorItemIndex;
            }

            OnVisiblePageChaged();

            _countUpdatedDelta = 0;
        }

        /// <summary>
        /// Removes the item from its window slot and refills the window from the full list, or,
        /// outside the window while scrolling by item, shifts the cursor down when the removed item
        /// was before it.
        /// </summary>
        private void OnItemRemoveDelegate(int position)
        {
            // The slot is found while the item is still counted, and the delta is set before the
            // rest of the window maths so CountUpdated then excludes the removed item.
            var visiblePagePosition = ConvertItemIndexToVisiblePageIndex(position);
            _countUpdatedDelta = -1;

            if (visiblePagePosition != -1)
            {
                VisiblePage.Remove(visiblePagePosition);

                // The removed item was not the last of the list, so the item just past the window
                // is appended to keep the window full.
                if (position < CountUpdated)
                {
                    if (LastItemIndexInVisiblePage() < CountUpdated)
                    {
                        VisiblePage.Add(GetItem(LastItemIndexInVisiblePage() + 1));
                    }
                    else
                    {
                        PRIVARADebug.Log("PagedCollection.OnItemRemoveDelegate", LogLevel.Warning,
                            $"Check logic: start={_cursorItemIndex} last={LastItemIndexInVisiblePage()} " +
                            $"max={CountUpdated - 1} visibles={VisiblePageSize} newCount={CountUpdated} count={Count}");
                    }
                }
                else
                {
                    // Reaching here means the removed item was the list's last; any other position
                    // is logged as unexpected.
                    if (position != CountUpdated)
                    {
                        PRIVARADebug.Log("PagedCollection.OnItemRemoveDelegate", LogLevel.Warning,
                            $"Check logic: start={_cursorItemIndex} last={LastItemIndexInVisiblePage()} " +
                            $"max={CountUpdated - 1} visibles={VisiblePageSize} newCount={CountUpdated} count={Count}");
                    }

                    // Removing the item the cursor sits on, at the end of the list, steps the
                    // cursor back so the window does not start past the last item, and fills the
                    // window again from there.
                    if (_cursorItemIndex == position)
                    {
                        DecreaseCursorItemIndex();
                        for (var i = _cursorItemIndex; i <= LastItemIndexInVisiblePage() && i < CountUpdated; ++i)
                        {
                            VisiblePage.Add(GetItem(i));
                        }
                    }
                }
            }
            else if (!IsPageByPageScroll && position < _cursorItemIndex)
            {
                --_cursorItemIndex;
            }

            OnVisiblePageChaged();

            _countUpdatedDelta = 0;
        }

        /// <summary>
        /// CountUpdated becomes 0, so navigation reports no pages, page index 0 and both directions
        /// disabled.
        /// </summary>
        private void OnItemsClearDelegate()
        {
            _countUpdatedDelta = -Count;
            _cursorItemIndex = 0;

            VisiblePage.Clear();

            OnVisiblePageChaged();

            _countUpdatedDelta = 0;
        }

        private void OnItemsReorderDelegate(int oldPosition, int newPosition)
        {
            PRIVARADebug.Log("PagedCollection.OnItemsReorderDelegate", LogLevel.Info, "Implement me!");
        }

        /// <summary>
        /// While an item handler runs the window is left alone and only the navigation state is
        /// refreshed.
        /// </summary>
        private void UpdateData()
        {
            if (!IsUpdating)
            {
                if (CountUpdated == 0)
                {
                    _cursorItemIndex = 0;
                }
                else
                {
                    // Pulls a cursor that lies past the end back into range; in page mode each
                    // step goes back one page, e.g. count 5, size 4, cursor 8 steps to cursor 4.
                    while (_cursorItemIndex > 0 && _cursorItemIndex >= CountUpdated)
                    {
                        DecreaseCursorItemIndex();
                    }
                }

                VisiblePage.Clear();

                // Cyclic item-by-item scrolling wraps past the end: count 3, size 4, cursor 2
                // shows items 2, 0, 1, 2.
                if (IsNavigationCyclic && !IsPageByPageScroll && CountUpdated > 0)
                {
                    for (var i = 0; i < VisiblePageSize; ++i)
                    {
                        VisiblePage.Add(GetItem((_cursorItemIndex + i) % CountUpdated));
                    }
                }
                else
                {
                    // Otherwise the window stops at the list end, so the last page may hold fewer
                    // than VisiblePageSize items.
                    for (var i = _cursorItemIndex; i <= LastItemIndexInVisiblePage() && i < CountUpdated; ++i)
                    {
                        VisiblePage.Add(GetItem(i));
                    }
                }
            }

            OnVisiblePageChaged();
        }

        private int LastItemIndexInVisiblePage()
        {
            return (_cursorItemIndex + VisiblePageSize - 1);
        }

        /// <summary>
        /// Returns the item's slot within the window, or -1 when it lies outside the window or the
        /// current count; e.g. cursor 4, size 4, index 6 gives 2.
        /// </summary>
        private int ConvertItemIndexToVisiblePageIndex(int itemIndex)
        {
            int visiblePageIndex = -1;

            if (0 <= itemIndex && itemIndex < CountUpdated
                && _cursorItemIndex <= itemIndex && itemIndex <= LastItemIndexInVisiblePage())
            {
                visiblePageIndex = itemIndex - _cursorItemIndex;
            }

            return visiblePageIndex;
        }

        /// <summary>
        /// Navigation runs first so the selection below is applied to the page state it just
        /// refreshed.
        /// </summary>
        private void OnVisiblePageChaged()
        {
            UpdateNavigation();
            SelectedFixedItem();
        }

        private void UpdateNavigation()
        {
            var visiblePageEnd = LastItemIndexInVisiblePage();
            var lastItemIndex = CountUpdated - 1;
            var pagesCount = ComputePagesCount();

            // Cyclic navigation enables both directions, except in page mode with a single page;
            // otherwise prev needs a cursor past 0 and next needs items past the window end.
            IsPrevEnabled = (IsNavigationCyclic && (!IsPageByPageScroll || pagesCount > 1)) || (_cursorItemIndex > 0);
            IsNextEnabled = (IsNavigationCyclic && (!IsPageByPageScroll || pagesCount > 1)) || (visiblePageEnd < lastItemIndex);

            // Both directions off while more items exist than fit in the window is logged as
            // unexpected.
            if (!IsPrevEnabled && !IsNextEnabled && CountUpdated > VisiblePageSize)
            {
                PRIVARADebug.Log("PagedCollection.UpdateNavigation", LogLevel.Warning,
                    $"Check logic: start={_cursorItemIndex} last={LastItemIndexInVisiblePage()} max={lastItemIndex} " +
                    $"visibles={VisiblePageSize} newCount={CountUpdated} count={Count}");
            }

            UpdatePagesProperties();
        }

        /// <summary>
        /// Recomputes PagesCount, PageIndex, the bookmarks and ItemIndex from the cursor; the guard
        /// makes the nested calls raised by these assignments return at once.
        /// </summary>
        private void UpdatePagesProperties()
        {
            if (_isUpdatingPagesProperties)
            {
                return;
            }

            _isUpdatingPagesProperties = true;

            var pagesCount = ComputePagesCount();
            PagesCount = pagesCount;

            // 1-based page of the cursor: cursor 8, size 4 gives page 3; the clamp keeps it within
            // 1..pagesCount, or 0 when there are no pages.
            var pageIndex = VisiblePageSize > 0 ? (_cursorItemIndex / VisiblePageSize) + 1 : 0;
            if (pagesCount == 0)
            {
                pageIndex = 0;
            }
            else if (pageIndex == 0)
            {
                pageIndex = 1;
            }
            else if (pageIndex > pagesCount)
            {
                pageIndex = pagesCount;
            }
            // Assigning PageIndex raises OnPageIndexChange, which calls GoToPage and UpdateData;
            // the guard keeps that from re-entering this method.
            if (PageIndex != pageIndex)
            {
                PageIndex = pageIndex;
            }

            // Bookmarks are rebuilt on every refresh, then the current page is selected by 0-based
            // position; OnPageBookmarkSelected ignores these selections because the guard is set.
            PagesBookmarksCollection.Clear();
            for (var i = 1; i <= pagesCount; ++i)
            {
                PagesBookmarksCollection.Add(new PageBookmark { Index = i });
            }
            PagesBookmarksCollection.SelectItem(PageIndex - 1);

            ItemIndex = _cursorItemIndex + 1;

            _isUpdatingPagesProperties = false;
        }

        /// <summary>
        /// Ceiling division: 10 items with size 4 gives 2 + 1 = 3 pages; zero size or an empty list
        /// gives 0.
        /// </summary>
        private int ComputePagesCount()
        {
            var pagesCount = 0;
            if ((VisiblePageSize > 0) && (CountUpdated > 0))
            {
                pagesCount = (CountUpdated / VisiblePageSize) + ((CountUpdated % VisiblePageSize) > 0 ? 1 : 0);
            }

            if (pagesCount < 0)
            {
                PRIVARADebug.Log("PagedCollection.ComputePagesCount", LogLevel.Warning,
                    $"Check logic: start={_cursorItemIndex} last={LastItemIndexInVisiblePage()} " +
                    $"pagesCount={pagesCount} visibles={VisiblePageSize} newCount={CountUpdated} count={Count}");
                pagesCount = 0;
            }

            return pagesCount;
        }

        /// <summary>
        /// 0-based page containing the cursor, unlike the 1-based PageIndex.
        /// </summary>
        private int ComputePageIndex()
        {
            return VisiblePageSize > 0 ? _cursorItemIndex / VisiblePageSize : 0;
        }

        /// <summary>
        /// PageIndex is 1-based while GoToPage takes a 0-based page.
        /// </summary>
        private void OnPageIndexChange()
        {
            GoToPage(PageIndex - 1);
        }

        /// <summary>
        /// Bookmark selection is already 0-based, so it is passed to GoToPage unchanged.
        /// </summary>
        private void OnPageBookmarkSelected()
        {
            if (_isUpdatingPagesProperties) {
                return;
            }

            GoToPage(PagesBookmarksCollection.SelectedIndex);
        }

        private void OnVisiblePageSizeChange()
        {
            _cursorItemIndex = 0;
            UpdateData();
        }

        private void OnVisiblePageFixedSelectedIndexOnChange()
        {
            SelectedFixedItem();
        }

        /// <summary>
        /// In page mode the cursor always jumps to the page start; in item mode it moves only if
        /// the cursor lies in another page, so cursor 5 with size 4 stays put when asked for page
        /// 1. Negative pages give cursor 0.
        /// </summary>
        private void GoToPage(int newPageIndex)
        {
            if (IsPageByPageScroll)
            {
                _cursorItemIndex = (newPageIndex > 0) ? VisiblePageSize * newPageIndex : 0;
            }
            else
            {
                int pageIndex = ComputePageIndex();
                if (pageIndex != newPageIndex)
                {
                    _cursorItemIndex = (newPageIndex > 0) ? VisiblePageSize * newPageIndex : 0;
                }
            }

            UpdateData();
        }

        /// <summary>
        /// Only moves the cursor; callers rebuild the window. Page mode with 3 pages at page 2
        /// wraps to page 0 when cyclic and stays at page 2 otherwise.
        /// </summary>
        private void IncreaseCursorItemIndex()
        {
            if (IsPageByPageScroll)
            {
                var pageIndex = ComputePageIndex();
                var pagesCount = ComputePagesCount();

                if (IsNavigationCyclic)
                {
                    pageIndex = (pageIndex == pagesCount - 1) ? 0 : pageIndex + 1;
                }
                else
                {
                    if (pageIndex < pagesCount - 1)
                    {
                        ++pageIndex;
                    }
                }

                _cursorItemIndex = VisiblePageSize * pageIndex;
            }
            else if (IsNavigationCyclic)
            {
                _cursorItemIndex = (_cursorItemIndex == CountUpdated - 1) ? 0 : _cursorItemIndex + 1;
            }
            else
            {
                if (_cursorItemIndex < CountUpdated - 1) {
                    ++_cursorItemIndex;
                }
            }
        }

        /// <summary>
        /// Mirror of IncreaseCursorItemIndex: cyclic page mode goes from page 0 to the last page,
        /// cyclic item mode from item 0 to the last item.
        /// </summary>
        private void DecreaseCursorItemIndex()
        {
            if (IsPageByPageScroll)
            {
                var pageIndex = ComputePageIndex();
                var pagesCount = ComputePagesCount();

                if (IsNavigationCyclic)
                {
                    pageIndex = (pageIndex == 0) ? pagesCount - 1 : pageIndex - 1;
                }
                else
                {
                    if (pageIndex > 0)
                    {
                        --pageIndex;
                    }
                }

                _cursorItemIndex = VisiblePageSize * pageIndex;
            }
            else if (IsNavigationCyclic)
            {
                _cursorItemIndex = (_cursorItemIndex == 0) ? CountUpdated - 1 : _cursorItemIndex - 1;
            }
            else
            {
                if (_cursorItemIndex > 0)
                {
                    --_cursorItemIndex;
                }
            }
        }

        /// <summary>
        /// Selects the same slot in every window, clamped to the last slot when the page is short:
        /// a fixed index of 3 on a two-item page selects slot 1.
        /// </summary>
        private void SelectedFixedItem()
        {
            if (VisiblePageFixedSelectedIndex > 0)
            {
                var visiblePageFixedSelectedIndex = Mathf.Clamp(VisiblePageFixedSelectedIndex, 0, VisiblePage.Count - 1);
                VisiblePage.SelectItem(visiblePageFixedSelectedIndex);
            }
        }
    }
}
