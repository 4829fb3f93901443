using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a chapter in the book consisting of instantiated ChapterPages. 
/// There is no Prefab associate with this chapter list, instead it samples the already loaded in prefab pages in order to get a certain pages number.
/// 
/// </summary>
[System.Serializable]
public class ChapterData
{
	private const string CHAPTER = "chapter";

	/// <summary>
	/// The chapter title used both in and out of play mode.
	/// </summary>
	[SerializeField]
	private string _chapterTitle = string.Empty;

	/// <summary>
	/// List of pages in the chapter. The scene instance for the chapter.
	/// </summary>
	[SerializeField]
	private List<PageData> _chapterPages = new List<PageData>();

	public int ChapterNumber
	{
		// One-based position in the book's chapter list, found by reference each call, so
		// reordering the list renumbers chapters. A chapter not in the list gets 0.
		get { return BookStaticData.Instance.BookAsset.Chapters.IndexOf(this) + 1; }
	}

	/// <summary>
	/// Title of chapter used both in and out of play mode.
	/// </summary>
	public string ChapterTitle
	{
		get { return _chapterTitle; }
		set { _chapterTitle = value; }
	}

	/// <summary>
	/// List of pages that belong to one chapter.
	/// </summary>
	public List<PageData> ChapterPages
	{
		get { return _chapterPages; }
		set { _chapterPages = value; }
	}

	/// <summary>
	/// The texture name of the image to show for this chapter.
	/// </summary>
	public string ThumbnailName
	{
		get
		{
			int chapterNumber = ChapterNumber;
			// Pads to two digits so names sort and match assets: chapter 3 gives "chapter03",
			// chapter 12 gives "chapter12".
			string pageNumberString =
				chapterNumber < 10 ? "0" + chapterNumber : chapterNumber.ToString();
			pageNumberString = CHAPTER + pageNumberString;
			return pageNumberString;
		}
	}
}
