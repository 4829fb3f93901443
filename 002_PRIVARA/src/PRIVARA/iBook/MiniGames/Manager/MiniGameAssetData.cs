using System.Collections.Generic;
using UnityEngine;

namespace PRIVARA.iBook.MiniGames.Manager
{
	/// <summary>
	/// Data that is serialized into the project for the mini-games: the list of mini-games and the
	/// atlas of their thumbnails. The twin of BookAssetData.
	/// </summary>
	public class MiniGameAssetData : ScriptableObject
	{
		/// <summary>
		/// Atlas shared by every mini-game.
		/// </summary>
		[SerializeField]
		public UIAtlas CommonAtlas;

		[SerializeField]
		private List<MiniGameType> _miniGames;

		/// <summary>
		/// List of mini-games in the book.
		/// </summary>
		public List<MiniGameType> MiniGames
		{
			get { return _miniGames; }
			set { _miniGames = value; }
		}
	}
}
