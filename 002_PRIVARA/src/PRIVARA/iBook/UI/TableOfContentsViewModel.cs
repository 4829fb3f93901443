/*
 * Data contexts for the table of contents. Each preview entry keeps Index, Image, IsValid and
 * ChapterName in Property<T> holders behind plain get and set accessors, while ContentIndex is a
 * bare field. The table-of-contents context owns the paged collection of entries and the current
 * chapter label. It also forwards two actions to optional callbacks.
 */
using System;
using UnityEngine;
using EZData;
using PRIVARA.Common.UnityUISystem.NDataExtensions;

namespace PRIVARA.iBook.UI
{
    public class PagePreviewViewModel : Context
    {
        /// <summary>
        /// A plain field rather than a Property&lt;T&gt;, so setting it notifies no OnChange
        /// subscribers; it stays 0 when an entry never sets it.
        /// </summary>
        public int ContentIndex;

        /// <summary>
        /// Each holder is created with the instance and never replaced; the matching accessor reads
        /// and writes through it.
        /// </summary>
        private readonly Property<int> _privateIndexProperty = new Property<int>();

        public Property<int> IndexProperty
        {
            get { return _privateIndexProperty; }
        }

        public int Index
        {
            get { return IndexProperty.GetValue(); }
            set { IndexProperty.SetValue(value); }
        }

        private readonly Property<string> _privateImageProperty = new Property<string>();

        public Property<string> ImageProperty
        {
            get { return _privateImageProperty; }
        }

        public string Image
        {
            get { return ImageProperty.GetValue(); }
            set { ImageProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateIsValidProperty = new Property<bool>();

        public Property<bool> IsValidProperty
        {
            get { return _privateIsValidProperty; }
        }

        public bool IsValid
        {
            get { return IsValidProperty.GetValue(); }
            set { IsValidProperty.SetValue(value); }
        }

        private readonly Property<string> _privateChapterNameProperty = new Property<string>();

        public Property<string> ChapterNameProperty
        {
            get { return _privateChapterNameProperty; }
        }

        public string ChapterName
        {
            get { return ChapterNameProperty.GetValue(); }
            set { ChapterNameProperty.SetValue(value); }
        }
    }

    public class TableOfContentsViewModel : Context
    {
        public Action onGuestReader = null;
        public Action onNewReader = null;

        /// <summary>
        /// Created once and exposed read-only, so every user of the context works on this same
        /// collection instance.
        /// </summary>
        private readonly PagedCollection<PagePreviewViewModel> _privatePagesPreviewCollection = new PagedCollection<PagePreviewViewModel>(false);

        public PagedCollection<PagePreviewViewModel> PagesPreviewCollection
        {
            get { return _privatePagesPreviewCollection; }
        }

        private readonly Property<string> _privateChapterNameProperty = new Property<string>();

        public Property<string> ChapterNameProperty
        {
            get { return _privateChapterNameProperty; }
        }

        public string ChapterName
        {
            get { return ChapterNameProperty.GetValue(); }
            set { ChapterNameProperty.SetValue(value); }
        }

        /// <summary>
        /// Does nothing when no onGuestReader callback is set; NewReader behaves the same way with
        /// onNewReader.
        /// </summary>
        public void GuestReader()
        {
            if (onGuestReader != null)
            {
                onGuestReader();
            }
        }

        public void NewReader()
        {
            if (onNewReader != null)
            {
                onNewReader();
            }
        }
    }
}
