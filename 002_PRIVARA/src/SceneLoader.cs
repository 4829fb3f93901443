/*
 * Loads book pages by name from the page list held in BookStaticData, and keeps one shared
 * instance alive across scene changes. Every load goes through LoadPageAsync, which stops
 * voice-over, posts LoadingPageEvent, records the index, reports the transition, saves the
 * bookmark and runs FadeIntoScene. That coroutine snapshots the book content camera onto a
 * full-screen texture, loads the scene, fades the snapshot out and, when asked, starts the page's
 * mini game. FinishedLoading and InPlaySequence expose this progress to other code.
 */
using System;
using System.Collections.Generic;
using PRIVARA.Common.BI;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;
using PRIVARA.iBook.MiniGames.GameLoader;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	private const string _bookContentCameraName = "BackgroundContentCamera";

	private const string START_EVENT_NAME = "Start";
	private const float VOICE_OVER_FADEOUT_TIME = 1.0f;

	/// <summary>
	/// Found by name in Awake; its image is what the snapshot before each page change captures.
	/// </summary>
	private Camera _bookContentCamera;

	private List<PageData> _pages;

	private static SceneLoader _instance;

	public UITexture screenFadingTexture;
	public GameObject loadingUI;
	private int _currentPageIndex;

	private AsyncOperation _asyncOperation;

	/// <summary>
	/// False from the start of each load until the loaded scene's completion step runs.
	/// </summary>
	private bool _finishedLoading;


	private string _currentPageName;
	public bool InPlaySequence;
	public static SceneLoader Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);

		_pages = BookStaticData.Instance.Pages;
		_bookContentCamera = GameObject.Find(_bookContentCameraName).GetComponent<Camera>();

		if (_bookContentCamera == null)
		{
			PRIVARADebug.Log(LogLevel.Error, "SceneLoader couldn't find the book content camera.");
		}
		
		if (loadingUI == null)
		{
			PRIVARADebug.Log(LogLevel.Info, "SceneLoader will not use any Loading UI (LoadingUI field is null).");
		}
	}


	void Start()
	{
		// GetInt returns 0 when the key is missing, and the key is deleted so a later start does
		// not reuse it; a negative value is clamped to the first page.
		var pageNumber = PlayerPrefs.GetInt("RequestedPage");

		// Cleanup.
		PlayerPrefs.DeleteKey("RequestedPage");

		pageNumber = pageNumber >= 0 ? pageNumber : 0;
		// The first load skips the snapshot because _firstPageLoaded is still false, so the render
		// textures can be created after this call, sized to the screen at that moment.
		LoadPage(pageNumber);
		renderTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
		renderTexture.Create();
		renderTexture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);

		PRIVARADebug.Log("Screen.width = " + Screen.width + ", Screen.height = " + Screen.height);
	}


	//! For testing purposes only.
	private void LateUpdate()
	{
		// Arrow-key page stepping only works in development builds.
		if (!Debug.isDebugBuild)
		{
			return;
		}

		// Previous page.
		if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			LoadPreviousPage();
		}

		// next page.
		if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			LoadNextPage();
		}
	}

	public bool FinishedLoading
	{
		get
		{
			return _finishedLoading;
		}
	}

	public void LoadNextPage(
		PageData.PageTypeFlag type = PageData.PageTypeFlag.NavigatablePage)
	{
		var nextPage = this.GetNextPage(type);
		if (nextPage != null)
		{
			LoadPage(nextPage);
		}
	}

	public void ReloadPage ()
	{
		LoadPage (_currentPageIndex);
	}

	public void LoadPreviousPage(
		PageData.PageTypeFlag type = PageData.PageTypeFlag.NavigatablePage)
	{
		var previousPage = this.GetPreviousPage(type);
		if (previousPage != null)
		{
			LoadPage(previousPage);
			// By now _currentPageIndex points at the page being loaded, so this reports the page
			// the reader went back to.
			var prevPageName = _pages[_currentPageIndex].PageName;
			TRCBI.SendBackButtonPressed(prevPageName, ReaderManager.CurrentReader.ReaderId);
		}
	}

	public void LoadPage(int pageIndex, bool loadGameFirstIfAvailable = true)
	{
		_currentPageIndex = pageIndex;
		LoadPageAsync(_pages[_currentPageIndex].PageName,loadGameFirstIfAvailable);
		string mem = "SceneLoader.LoadPage";
		PRIVARADebug.Log(mem, LogLevel.Debug, String.Format("{1}: MEM_USAGE BEFORE page load: {0} Mb.", (float)Profiler.usedHeapSize / 1024 / 1024,ParsePageName(_pages[_currentPageIndex].PageName)));
	}

	public void LoadPage(PageData page, bool loadGameFirstIfAvailable = true)
	{
		_currentPageIndex = _pages.IndexOf(page);
		LoadPageAsync(page.PageName,loadGameFirstIfAvailable);
		PRIVARADebug.Log(LogLevel.Debug, String.Format("{1}: MEM_USAGE BEFORE page load: {0} Mb.", (float)Profiler.usedHeapSize / 1024 / 1024,ParsePageName(page.PageName)));
	}

	private void LoadPageAsync(string sceneName, bool loadGameFirstIfAvailable = true)
	{
		// Voice-over still playing from the outgoing page fades out over one second.
		foreach (var obj in AudioController.GetPlayingAudioObjectsInCategory("VoiceOver"))
		{
			obj.Stop(VOICE_OVER_FADEOUT_TIME);
		}

		_finishedLoading = false;
		this.PostEvent(new LoadingPageEvent { SceneName = sceneName });
		FadeOutBlurs();

		// Store the page index in the static book data so that the information is retained when the book closes, and reopens
		//	(remember, SceneLoader is not destroyed when the book closes).
		BookStaticData.Instance.CurrentPageIndex = _currentPageIndex;

		PRIVARADebug.Log("SceneLoader.LoadPageAsync", LogLevel.Debug,"Loading page={0}...", sceneName);
		// loadedLevelName is still the outgoing scene here, and the time since the last load is
		// read before SetTimeLastPageLoad restarts it.
		TRCBI.SendPageTransition(
		    Application.loadedLevelName,
		    sceneName,
			GetPercentageComplete(),
		    ReaderManager.CurrentReader.ReaderId,
		    ReaderManager.SecondsSinceLastPageLoad);

		ReaderManager.SetTimeLastPageLoad();

		// Save book mark.
		int loadIndex = BookStaticData.Instance.GetPageIndex( sceneName );
		PageData loadedPage = BookStaticData.Instance.Pages[ loadIndex ];

		// Only navigatable pages become the bookmark and the last navigated page.
		if ( loadedPage.IsFlagSet( PageData.PageTypeFlag.NavigatablePage ) )
		{
			ReaderManager.CurrentReader.Settings.BookmarkPage = loadIndex;
			BookStaticData.Instance.LastNavigatedPageIndex = BookStaticData.Instance.GetPageIndex( loadedPage );
		}

		// The old overlay stays hidden until a fresh snapshot replaces it.
		screenFadingTexture.enabled = false;
		StartCoroutine(FadeIntoScene(sceneName,loadGameFirstIfAvailable));
	}

	public float GetPercentageComplete()
	{
		float percentageComplete = 0f;
		// Progress as a percentage of text reveals: 3 of 12 gives 25. With no reveals it stays 0
		// rather than dividing by zero.
		if ( TextRevealManager.Instance.TotalTextReveals != 0  )
		{
			percentageComplete =
				( (float)TextRevealManager.Instance.TextRevealProgress / (float)TextRevealManager.Instance.TotalTextReveals ) * 100;
		}
		return percentageComplete;
	}

	//
	// Loads the new scene.
	//
	private System.Collections.IEnumerator FadeIntoScene(
		string sceneName,
		bool loadGameFirstIfAvailable)
	{	
		// Screenshot must be grabbed at the end of a frame.
		yield return new WaitForEndOfFrame();

		if (_firstPageLoaded)
		{
			// The camera renders into the render texture, which is made active so ReadPixels
			// copies from it; both are then reset so later frames draw to the screen again.
			_bookContentCamera.targetTexture = renderTexture;
			RenderTexture.active = renderTexture;
			_bookContentCamera.Render();
			renderTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
			RenderTexture.active = null;
			_bookContentCamera.targetTexture = null;
			renderTexture2D.Apply(false);
	
			float aspectRatio = (float)Screen.width / (float)Screen.height;
			screenFadingTexture.color = Color.white;
			screenFadingTexture.mainTexture = renderTexture2D;
			screenFadingTexture.depth = 10000;
			// Width follows the screen's aspect ratio at the texture's height, so a 1024x768
			// screen with height 768 gives 1024; depth 10000 keeps the overlay above other
			// widgets.
			screenFadingTexture.width = (int)(aspectRatio * screenFadingTexture.height);
			screenFadingTexture.enabled = true;
		}

		// Scenes named in SceneNamesInInitialBuild load directly. After loading, the snapshot
		// fades to transparent over two seconds, and WaitBeforeLoad finishes the load after a
		// quarter second.
		foreach (var initialScene in BookStaticData.Instance.SceneNamesInInitialBuild)
		{
			if (initialScene == sceneName)
			{
				PRIVARADebug.Log("SceneLoader.FadeIntoScene", LogLevel.Debug, String.Format("{0} is one of the first 8 scenes in BookStaticData.",sceneName));
				AsyncOperation ao = Application.LoadLevelAsync(sceneName);
				yield return ao;

				if (_firstPageLoaded)
				{
					TweenAlpha.Begin(screenFadingTexture.gameObject, 2, 0);
				}

				StartCoroutine(WaitBeforeLoad(loadGameFirstIfAvailable));
				_firstPageLoaded = true;
				yield return new WaitForSeconds(2);
				yield break;
			}
		}

		// Other scenes go through LoadScene with the loading UI shown; the callback hides that UI,
		// fades the snapshot, marks loading finished and may start the mini game.
		if (loadingUI != null)
		{
			loadingUI.SetActive(true);
		}
		this.LoadScene(sceneName, false, false, () =>
		{
			if (loadingUI != null)
			{
				loadingUI.SetActive(false);
			}
			string mem = "SceneLoader.FadeIntoScene";
			PRIVARADebug.Log(mem, LogLevel.Debug, String.Format("{1}: MEM_USAGE AFTER page load: {0} Mb.", (float)Profiler.usedHeapSize / 1024 / 1024,ParsePageName(sceneName)));

			if (_firstPageLoaded)
			{
				TweenAlpha.Begin(screenFadingTexture.gameObject, 2, 0);
			}

			_finishedLoading = true;
			_firstPageLoaded = true;
			InPlaySequence = false;
			if (loadGameFirstIfAvailable)
			{
				PlayMiniGame();
			}
		}, true);
		yield return new WaitForSeconds(2);
	}

	private System.Collections.IEnumerator WaitBeforeLoad(bool loadGameFirstIfAvailable)
	{
		yield return new WaitForSeconds(0.25f);
		InPlaySequence = false;
		if (loadGameFirstIfAvailable)
		{
			PlayMiniGame();
		}
		_finishedLoading = true;
	}

	public MiniGameEntry FindMiniGameEntry()
	{
		MiniGameEntry entry = FindObjectOfType<MiniGameEntry>();

		if (entry != null)
		{
			return entry;
		}

		return null;
	}

#region MiniGame
	//
	// Tries to find the mini game and plays it if found.
	//
	private void PlayMiniGame()
	{
		// A game starts only when its name is a key in the reader's PlayedGames. It gets the Start
		// event through its PlayMaker state machine, and InPlaySequence stays true until the next
		// load completes.
		var gameEntry = FindMiniGameEntry();

		// Play optional minigame on page
		if (gameEntry != null && ReaderManager.CurrentReader.Settings.PlayedGames.ContainsKey(gameEntry.NameOfTheGame))
		{
			GameLoader.Instance.LastGameDialogShown = gameEntry.NameOfTheGame;
			// The game's BI session, reached from this page, runs until the game is left.
			var gameBI = gameEntry.GetComponent<PRIVARAMiniGameBI>();
			if (gameBI != null)
			{
				gameBI.StartSession(Application.loadedLevelName, ReaderManager.CurrentReader.ReaderId);
			}
			gameEntry.GetComponent<PlayMakerFSM>().SendEvent(START_EVENT_NAME);
			InPlaySequence = true;
			return;
		}
	}
#endregion

	private void FadeOutBlurs()
	{
		var allBlurEffects = _bookContentCamera.GetComponents<PRIVARA.Common.Effects.MaskedBlur>();
		foreach (var blurEffect in allBlurEffects)
		{
			blurEffect.FadeOut();
		}
	}

	private string ParsePageName(string pageName)
	{
		// Normalises names for the memory log: "Preamble" becomes "page00" and "Page05" becomes
		// "page05".
		return pageName.ToLower().Replace("preamble", "page00");
	}

	public bool IsNextPageAvailable(
		PageData.PageTypeFlag type = PageData.PageTypeFlag.NavigatablePage)
	{
		return GetNextPage(type) != null;
	}

	public bool IsPreviousPageAvailable(
		PageData.PageTypeFlag type = PageData.PageTypeFlag.NavigatablePage)
	{
		return GetPreviousPage(type) != null;
	}

	public PageData GetNextPage(
		PageData.PageTypeFlag type = PageData.PageTypeFlag.NavigatablePage)
	{
		// Scans forward from the page after the current one, and None accepts any page. With
		// current index 3, page 4 not navigatable and page 5 navigatable, the default flag returns
		// page 5; past the end it returns null.
		for (int i = _currentPageIndex + 1; i < _pages.Count; i++)
		{
			if (type == PageData.PageTypeFlag.None ||
				_pages[i].IsFlagSet(type))
			{
				return _pages[i];
			}
		}

		return null;
	}

	public PageData GetPreviousPage(
		PageData.PageTypeFlag type = PageData.PageTypeFlag.NavigatablePage)
	{
		// Same scan as GetNextPage, running backward toward index 0.
		for (int i = _currentPageIndex - 1; i >= 0; i--)
		{
			if (type == PageData.PageTypeFlag.None ||
				_pages[i].IsFlagSet(type))
			{
				return _pages[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Snapshot targets, created in Start at the screen size of that moment, with a 16-bit depth
	/// buffer.
	/// </summary>
	private RenderTexture renderTexture;
	private Texture2D renderTexture2D;
	/// <summary>
	/// False until the first page finishes loading, so the first page gets no snapshot or fade.
	/// </summary>
	private bool _firstPageLoaded;
}
