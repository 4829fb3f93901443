namespace PRIVARA.iBook.MiniGames.GameLoader
{
	/// <summary>
	/// Lazily created singleton that remembers, for the whole process, which mini-game was last
	/// started from its page.
	/// </summary>
	public class GameLoader
	{
		private static GameLoader _instance;

		public static GameLoader Instance
		{
			get { return _instance ?? (_instance = new GameLoader()); }
		}

		/// <summary>
		/// The mini-game whose dialog was shown last.
		/// </summary>
		public MiniGameName LastGameDialogShown;
	}
}
