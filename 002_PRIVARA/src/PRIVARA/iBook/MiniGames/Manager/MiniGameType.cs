using System.IO;
using UnityEngine;

namespace PRIVARA.iBook.MiniGames.Manager
{
	/// <summary>
	/// Represents one mini-game of the book, the twin of PageData: its name is also the name of the
	/// scene it is played in.
	/// </summary>
	[System.Serializable]
	public class MiniGameType
	{
		[SerializeField]
		private string _miniGameName = string.Empty;

		/// <summary>
		/// The name of the mini-game, and of the scene to load for it.
		/// </summary>
		public string MiniGameName
		{
			get { return _miniGameName; }
			set { _miniGameName = value; }
		}

		/// <summary>
		/// Path of the scene, aka where the scene is stored as an asset.
		/// </summary>
		public string ScenePath
		{
			// "GigglePigs" gives "Assets/MiniGames/GigglePigs.unity".
			get { return Path.Combine("Assets/MiniGames/", MiniGameName + ".unity"); }
		}
	}
}
