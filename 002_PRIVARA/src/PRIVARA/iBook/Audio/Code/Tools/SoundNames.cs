/*
 * MOVIEAUDIO has the same value as the one in MiniGames SoundNames.MediaPlayer.
 */
namespace PRIVARA.iBook.Audio.Code.Tools
{
	public static class SoundNames
	{

		public static class MediaPlayer
		{
			public const string MOVIEAUDIO = "movieAudio";
		}
	}
}
