using System;
using System.Collections.Generic;
using System.Linq;
using PRIVARA.iBook.MiniGames.Manager;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

/// <summary>
/// Lazily created singleton. The instance is not tied to a scene, so page and chapter state such as
/// CurrentPageIndex lives for the whole process.
/// </summary>
public class BookStaticData
{
    #region Singleton Pattern
    private static BookStaticData _instance;
    private static readonly object _mutex = new object();
    public static BookStaticData Instance
    {
        get
        {
            // The first null check skips the lock once the instance exists. The second check
            // inside the lock stops two threads that both saw null from each creating an instance.
            if (_instance == null)
            {
                lock (_mutex)
                {
                    if (_instance == null)
                    {
                        _instance = new BookStaticData();
                    }
                }
            }
            return _instance;
        }
    }
    #endregion

    private UIAtlas _thumbAtlas;

    private BookAssetData _bookAssetData;
    public BookAssetData BookAsset
    {
        get
        {
            // Resources.Load runs only while the cached reference is null. A missing asset is
            // retried on every read and logs a warning each time.
            if (_bookAssetData == null)
            {
                _bookAssetData = Resources.Load(BOOK_ASSET_NAME, typeof(BookAssetData)) as BookAssetData;
            }

            if (_bookAssetData == null)
            {
                PRIVARADebug.Log(LogLevel.Warning, "Book Asset is null");
            }

            return _bookAssetData;
        }

        // Assigning null clears the cache, so the next read loads the asset from Resources again.
        set { _bookAssetData = value; }
    }

    private MiniGameAssetData _miniGameAssetData;
    public MiniGameAssetData MiniGameAsset
    {
        get
        {
            // This is cached the same way as BookAsset. A failed load is retried on the next read.
            bool loadedNow = false;
            if (_miniGameAssetData == null)
            {
                _miniGameAssetData = Resources.Load("MiniGameData", typeof(MiniGameAssetData)) as MiniGameAssetData;
                loadedNow = true;
            }

            if (_miniGameAssetData == null)
            {
                PRIVARADebug.Log(LogLevel.Warning, "MiniGame Asset is null");
            }
            else
            {
                // Outside the editor, a read that has just loaded the asset drops the CommonAtlas
                // reference and asks Unity to unload assets nothing references. Later reads keep
                // the atlas, so a value assigned afterwards is not cleared.
                if (loadedNow && !Application.isEditor) // clear cache of resources
                {
                    _miniGameAssetData.CommonAtlas = null;
                    Resources.UnloadUnusedAssets();
                }
            }
            return _miniGameAssetData;
        }

        set
        {
            _miniGameAssetData = value;
        }
    }
    #region field
    private const string BOOK_ASSET_NAME = "BookData";

    // Default number of scenes to build into an initial build
    private const int SCENE_COUNT_TO_BUILD = 8;

    /// <summary>
    /// Static, unlike the other caches. Once filled, the list outlives any replacement of BookAsset
    /// or its Pages.
    /// </summary>
    private static List<PageData> _initalScenesToPackage;

    #endregion

    #region property
    public int CurrentPageIndex = -1;
    public int LastNavigatedPageIndex = -1;

    /// <summary>
    /// The atlas comes from BookAsset only while the cached value is null. Assigning null makes the
    /// next read fetch it from BookAsset again.
    /// </summary>
    public UIAtlas BookThumbAtlas
    {
        get
        {
            if (_thumbAtlas == null)
            {
                LoadAtlas();
            }
            return _thumbAtlas;
        }

        set
        {
            _thumbAtlas = value;
        }
    }

    private string[] _scenePathsInInitialBuild;
    /// <summary>
    /// Returns the name of the scenes that go into an initial build.
    /// </summary>
    public string[] ScenePathsInInitialBuild
    {
        get
        {
            // Built once and cached. Pages or mini games added later do not appear until the cache
            // is cleared, and nothing here clears it.
            if (_scenePathsInInitialBuild == null)
            {
                List<string> scenePaths = new List<string>();
                // Bootstrap always comes first, then one entry per page in Pages order, then one
                // per mini game. SceneNamesInInitialBuild uses the same order, so index i in both
                // arrays refers to the same scene.
                scenePaths.Add(
                    string.Format("{0}{1}{2}",
                    "Assets/Core/Scenes/",
                    "BootstrapScene",
                    ".unity"));

                foreach (PageData data in ScenesInInititalBuild)
                {
                    scenePaths.Add(data.ScenePath);
                }
                foreach (MiniGameType miniGameType in MiniGames)
                {
                    scenePaths.Add(miniGameType.ScenePath);
                }

                _scenePathsInInitialBuild = scenePaths.ToArray();
            }
            return _scenePathsInInitialBuild;
        }
    }

    private string[] _sceneNamesInInitialBuild;
    /// <summary>
    /// Returns the Page name of the scenes that go into an initial build
    /// </summary>
    public string[] SceneNamesInInitialBuild
    {
        get
        {
            if (_sceneNamesInInitialBuild == null)
            {
                List<string> sceneNames = new List<string>();
                // Must stay first so that these names line up index for index with
                // ScenePathsInInitialBuild.
                sceneNames.Add("Bootstrap");

                foreach (PageData data in ScenesInInititalBuild)
                {
                    sceneNames.Add(data.PageName);
                }
                foreach (MiniGameType miniGameType in MiniGames)
                {
                    sceneNames.Add(miniGameType.MiniGameName);
                }

                _sceneNamesInInitialBuild = sceneNames.ToArray();
            }
            return _sceneNamesInInitialBuild;
        }
    }

    /// <summary>
    /// Returns the scenes/pages that go into an initial build.
    /// </summary>
    private List<PageData> ScenesInInititalBuild
    {
        get { return _initalScenesToPackage ?? (_initalScenesToPackage = GetEnabledScenePaths()); }
    }

    public List<PageData> Pages
    {
        // These pass straight through to BookAsset. If the asset failed to load, they throw
        // instead of returning an empty list.
        get { return BookAsset.Pages; }
        set { BookAsset.Pages = value; }
    }

    public List<ChapterData> Chapters
    {
        get { return BookAsset.Chapters; }
        set { BookAsset.Chapters = value; }
    }

    public List<MiniGameType> MiniGames
    {
        get { return MiniGameAsset.MiniGames; }
        set { MiniGameAsset.MiniGames = value; }
    }
    #endregion


    #region method
    /// <summary>
    /// Returns the currently checked scenes/pages to be built into an initial build.
    /// </summary>
    /// <returns>Return the currently checked scenes/pages to be built into an initial build.</returns>
    private static List<PageData> GetEnabledScenePaths()
    {
        List<PageData> sceneData = Instance.Pages;
        List<PageData> initialScenePathsToBuild = new List<PageData>(SCENE_COUNT_TO_BUILD);

        // Reads the first SCENE_COUNT_TO_BUILD pages by index, so a book with fewer pages than
        // that throws ArgumentOutOfRangeException.
        for (int i = 0; i < SCENE_COUNT_TO_BUILD; i++)
        {
            PageData data = sceneData[i];

            initialScenePathsToBuild.Add(data);

            UnityEngine.Debug.Log(string.Format("Adding scene {0} to intial build.", data.PageName));
        }

        return initialScenePathsToBuild;
    }

    private static List<PageData> GetAllScenePaths()
    {
        List<PageData> sceneData = Instance.Pages;
        // The capacity is preset to the page count, and the list is a shallow copy that keeps the
        // Pages order.
        List<PageData> initialScenePathsToBuild = new List<PageData>(sceneData.Count);

        UnityEngine.Debug.Log(string.Format("Adding ALL {0} scenes to intial build.", sceneData.Count));
        for (int i = 0; i < sceneData.Count; i++)
        {
            PageData data = sceneData[i];

            initialScenePathsToBuild.Add(data);
        }

        return initialScenePathsToBuild;
    }

    /// <summary>
    /// Checks if the given chapter does contain the given page
    /// </summary>
    /// <param name="chapter"></param>
    /// <param name="page"></param> 
    /// <returns></returns>
    public bool ChapterContainsPage(ChapterData chapter, PageData page)
    {
        // Pages are matched by PageName, not by reference, so a different PageData object with the
        // same name counts as contained.
        return chapter.ChapterPages.Find(x => x.PageName == page.PageName) != null;
    }


    /// <summary>
    /// Add a page to a chapter
    /// </summary>
    /// <param name="chapter"></param>
    /// <param name="page"></param>
    public void AddPageToChapter(ChapterData chapter, PageData page)
    {
        // Duplicate names are ignored. After a real add, the chapter is re-sorted into book order.
        if (!ChapterContainsPage(chapter, page))
        {
            chapter.ChapterPages.Add(page);
            // Sorting by the difference of page indexes puts a page that is missing from Pages
            // (index -1) ahead of every page that is present. Each missing page also logs an error
            // during the sort.
            chapter.ChapterPages.Sort((x, y) => GetPageIndex(x) - GetPageIndex(y));
        }
    }


    /// <summary>
    /// Remove the given page from the chapter
    /// </summary>
    /// <param name="page"></param>
    public void RemovePageFromChapter(ChapterData chapter, PageData page)
    {
        // Removes every entry with a matching PageName, so duplicates already in the list go as
        // well. A page that is not there is a no-op.
        chapter.ChapterPages.RemoveAll(x => x.PageName == page.PageName);
    }


    /// <summary>
    /// The the given chapter containing the given page
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public ChapterData GetChapter(PageData page)
    {
        // Returns the first chapter in list order that holds the page, so if chapters overlap, the
        // earlier one wins.
        foreach (ChapterData chapter in Chapters)
        {
            if (chapter.ChapterPages.Find(x => x.PageName == page.PageName) != null)
            {
                return chapter;
            }
        }

        return null;
    }

    public int GetChapterIndex(PageData page)
    {
        ChapterData chapter = GetChapter(page);
        // When no chapter holds the page, GetChapter returns null and IndexOf(null) gives -1.
        return Chapters.IndexOf(chapter);
    }



    /// <summary>
    /// Checks if page is contained in the current story context/line
    /// </summary> 
    public bool ContainsPage(string sceneFileName)
    {
        // Guards against a failed asset load. Both this read and the Pages read below go through
        // the BookAsset getter.
        if (BookAsset == null)
        {
            return false;
        }
        // The match is on CurrentSceneFileName.
        return Pages.Exists(x => x.CurrentSceneFileName == sceneFileName);
    }

    /// <summary>
    /// Gets the index of the page/scene.
    /// </summary>
    /// <param name="page">The page/scene.</param>
    /// <returns>Page/scene's index, otherwise '-1' if not found.</returns>
    public int GetPageIndex(PageData page)
    {
        if (page == null)
        {
            PRIVARADebug.Log("BookStaticData.GetPageIndex",
                LogLevel.Warning,
                "sceneFileName is NULL");
            Debug.LogError("sceneFileName is NULL");
            return -1;
        }

        // This passes CurrentSceneFileName into a lookup that compares against the same field.
        return GetPageIndex(page.CurrentSceneFileName);
    }

    /// <summary>
    /// Gets the index of the page/scene.
    /// </summary>
    /// <param name="sceneFileName">Name of the file within the page/scene.</param>
    /// <returns>Page/scene's index, otherwise '-1' if not found.</returns>
    public int GetPageIndex(string sceneFileName)
    {
        // The Exists check makes a second pass over the list. The loop then returns the first
        // index whose CurrentSceneFileName matches.
        if (ContainsPage(sceneFileName))
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                if (Pages[i].CurrentSceneFileName.Equals(sceneFileName))
                {
                    return i;
                }
            }
        }
        // Reached only when there is no match. The miss is logged twice, through the project
        // logger and Unity's error log.
        PRIVARADebug.Log("BookStaticData.GetPageIndex",
            LogLevel.Warning,
            "404 - Page not found: " + sceneFileName);
        Debug.LogError("404 - Page not found.");

        return -1;
    }

    public string GetPageName(int sceneIndex)
    {
        // An out-of-range index returns a placeholder string instead of throwing.
        if (sceneIndex >= 0 &&
            sceneIndex < Pages.Count)
        {
            return Pages[sceneIndex].PageName;
        }

        return "InvalidSceneIndex";
    }


    /// <summary>
    /// Returns the first navigatable page
    /// </summary> 
    public int GetFirstNavigatablePageIndex()
    {
        PageData data = GetFirstNavigatablePage();

        // If no page carries the NavigatablePage flag, a null is passed on, which logs an error
        // and returns -1.
        return GetPageIndex(data);
    }

    /// <summary>
    /// Returns the first navigatable page
    /// </summary> 
    public PageData GetFirstNavigatablePage()
    {
        // Returns the first flagged page in book order, or null.
        return BookAsset.Pages.Find(x => x.IsFlagSet(PageData.PageTypeFlag.NavigatablePage));
    }

    public PageData GetPage(string pageName)
    {
        return Pages.Find(x => x.PageName == pageName);
    }


    /// <summary>
    /// Called to get the current page/scene.
    /// </summary>
    /// <returns>Current page/scene name, otherwise empty if index is out of range.</returns>
    public string GetCurrentPageName()
    {
        // CurrentPageIndex starts at -1, so this returns an empty string until a page has been
        // set.
        if (CurrentPageIndex < 0 || CurrentPageIndex >= Pages.Count)
        {
            return string.Empty;
        }
        // Returns the scene file name, not PageName, despite the method's name.
        return Pages[CurrentPageIndex].CurrentSceneFileName;
    }

    public int GetNumberOfPages
    {
        get { return Pages.Count; }
    }
    #endregion


    private void LoadAtlas()
    {
        // The first check lets a value assigned through the setter take priority over BookAsset's
        // atlas.
        if (_thumbAtlas == null)
        {
            _thumbAtlas = BookAsset.CommonAtlas;
        }
        if (_thumbAtlas == null)
        {
            PRIVARADebug.Log(LogLevel.Warning, "Thumb atlas not set (see BookAsset)!");
        }
    }

    public UIAtlas MiniGamesThumbAtlas
    {
        get
        {
            // MiniGameAsset is read up to three times here. Outside the editor, only the read that
            // first loads the asset clears CommonAtlas.
            if (MiniGameAsset == null || MiniGameAsset.CommonAtlas == null)
            {
                PRIVARADebug.Log(LogLevel.Warning, "Thumb atlas not set (see MiniGameAsset)!");
                return null;
            }
            return MiniGameAsset.CommonAtlas;
        }

        set
        {
            // Throws NullReferenceException if the mini-game asset failed to load.
            MiniGameAsset.CommonAtlas = value;
        }
    }
}
