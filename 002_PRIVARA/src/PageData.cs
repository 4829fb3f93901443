using System;
using System.IO;
using PRIVARA.iBook;
using UnityEngine;

/// <summary>
/// Represents one page of data, what this represents can be a chapter page, non-chapter page, a chapter end page, and a minigame users can play.
/// Page can also be both chapter page and then minigame.
/// Because pages before scene loading is instantiating the data, not much data can be stored for the pages with complex objects.
/// This is why variables are saved as strings.
/// </summary>
[System.Serializable]
public class PageData
{
	/// <summary>
	/// Unused here; the locked thumbnail simply omits the postfix.
	/// </summary>
	private const string GAME_LOCKED_STRING = "";
	private const string GAME_UNLOCKED_STRING = "_minigame";

	/// <summary>
	/// This variable is assigned inside the BookSetup, to the currently loaded in project. 
	/// </summary>
	[SerializeField]
	private BookAssetData _book;

	/// <summary>
	/// Assigned in the BookSetup, other scripts such as Pages use this to find the corresponding PageData it will load. Also used to display page title on menu buttons.
	/// </summary>
	[SerializeField]
	private string _pageName = string.Empty;

	/// <summary>
	/// New pages start navigatable only; other flags are added through SetFlag.
	/// </summary>
	[SerializeField]
	private PageTypeFlag _contentType = PageTypeFlag.NavigatablePage;

	/// <summary>
	/// Assigned in the BookSetup, string equal to the file in the project in Assets/Pages/{this}.unity. This is what will be loaded when user presses next or previous page, or press the corresponding page title button on the main menu.
	/// </summary>
	[SerializeField]
	private string _currentSceneFileName = string.Empty;

	/// <summary>
	/// The book that this PageData belongs to.
	/// </summary>
	public BookAssetData Book
	{
		get { return _book; }
		set { _book = value; }
	}
	/// <summary>
	/// The name given to the page, used to display pages title on menu button.
	/// </summary>
	public string PageName
	{
		get { return _pageName; }
		set { _pageName = value; }
	}
	/// <summary>
	/// The type of content this page is. More details can be found at <see cref="PageTypeFlag"/>.
	/// </summary>
	public PageTypeFlag ContentType
	{
		get { return _contentType; }
		set { _contentType = value; }
	}

	/// <summary>
	/// The image to use for opening up all pages for survey.
	/// </summary>
	public string ThumbnailName
	{
		get
		{
			// Minigame pages show a different icon once the current reader has unlocked them,
			// checked by the page's index in the book.
			if (IsFlagSet(PageData.PageTypeFlag.HasMinigame))
			{
				// For a page named "Forest", an unlocked minigame gives "forest_icon_minigame" and
				// a locked one "forest_icon".
				string gameUnlockedPostfix =
					ReaderManager.CurrentReader.Settings.UnlockedPages.Contains(
						BookStaticData.Instance.GetPageIndex(this))
						? GAME_UNLOCKED_STRING
						: string.Empty;
				return _pageName.ToLower() + "_icon" + gameUnlockedPostfix;
			}
			return _pageName.ToLower() + "_icon";
		}
	}

	/// <summary>
	/// The name of the scene to load.
	/// </summary>
	public string CurrentSceneFileName
	{
		get
		{
			return _currentSceneFileName;
		}
		set
		{
			_currentSceneFileName = value;
		}
	}

	/// <summary>
	/// Path of the scene, aka where the scene is stored as an asset.
	/// </summary>
	public string ScenePath
	{
		// "Intro" gives "Assets/Pages/Intro.unity".
		get { return Path.Combine("Assets/Pages/", CurrentSceneFileName + ".unity"); }
	}

	/// <summary>
	/// Checks to see if this content type has a flag or not.
	/// </summary>
	/// <returns><c>true</c>if this instance is flag set the specified flag; otherwise, <c>false</c>.</returns>
	/// <param name="flag">Flag to check for.</param>
	public bool IsFlagSet(PageTypeFlag flag)
	{
		// True if any bit of the given flag is set, so a combined flag argument matches when only
		// one of its bits is present.
		return !((this._contentType & flag) == 0);
	}

	/// <summary>
	/// Sets the content type flag of this page.
	/// </summary>
	/// <param name="flag">Flag to set.</param>
	public void SetFlag(PageTypeFlag flag)
	{
		// Adds the bits without clearing others already set.
		_contentType |= flag;
	}

	/// <summary>
	/// Unsets the content type flag of the page.
	/// </summary>
	/// <param name="flag">Flag to unset.</param>
	public void UnsetFlag(PageTypeFlag flag)
	{
		// Clears only the given bits and keeps the rest.
		_contentType = _contentType & ~(flag);
	}

	/// <summary>
	/// The type of page this is, when different content is set the corresponding flag will also be assigned. Bitwise flags.
	/// </summary>
	[Flags]
	public enum PageTypeFlag
	{
		/// <summary>
		/// Not used.
		/// </summary>
		None = 0,
		/// <summary>
		/// This page is visible on the NavigationController. You can set a page to not be navigatable on kiosks etc.
		/// </summary>
		NavigatablePage = 1,
		/// <summary>
		/// Set if this page is also a chapter, then the PageData will also belong to a ChapterData list
		/// </summary>
		ChapterPage = 2,
		/// <summary>
		/// Set if this page contains a minigame, shows up on the minigame survey screen and can be played through navigation to the minigame rather than the scene.
		/// </summary>
		HasMinigame = 4,
	}
}
