using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for all data that is to be serialized into project for users to use and look at.
/// Contains the book's pages and chapters as well as the common atlas.
/// </summary>
public class BookAssetData : ScriptableObject
{
	/// <summary>
	/// Atlas shared by every page and chapter of the book.
	/// </summary>
	[SerializeField]
	public UIAtlas CommonAtlas;

	/// <summary>
	/// Pages and chapters are separate lists; a chapter's pages are entries of this same page list.
	/// </summary>
	[SerializeField]
	private List<PageData> _pages;

	[SerializeField]
	private List<ChapterData> _chapters;

	/// <summary>
	/// List of pages in the book.
	/// </summary>
	public List<PageData> Pages
	{
		get { return _pages; }
		set { _pages = value; }
	}

	/// <summary>
	/// List of chapters in the book.
	/// </summary>
	public List<ChapterData> Chapters
	{
		get { return _chapters; }
		set { _chapters = value; }
	}
}
