/*
 * Groups sound identifier strings into nested static classes by game area, so callers write
 * SoundNames.Fishing.FAIL instead of repeating a literal. Being const, each value is compiled into
 * calling code, so changing a string needs those callers rebuilt. Category holds category names
 * rather than individual sound names.
 */
namespace PRIVARA.MiniGames.Audio.Code.Tools
{
	public static class SoundNames
	{

		public static class Archeology
		{
			public const string NOHIT = "archNoHit";
		}

		public static class BugCatching
		{
			public const string NETSWISH = "NetSwish";
		}

		/// <summary>
		/// Category names, distinct from the nested Music and UI classes that share those names.
		/// </summary>
		public static class Category
		{
			public const string Music = "Music";

			public const string Ambience = "Ambience";

			public const string SoundFX = "SoundFX";

			public const string UI = "UI";
		}

		public static class Character
		{
			public const string REGULAR_FOOTSTEP = "Footstep";
		}

		public static class Fishing
		{
			public const string STRUGGLE = "fishingStruggle";

			public const string SUCCESS = "fishingSuccess";

			public const string FAIL = "fishingFail";

			public const string BOBBER_FAIL = "invalidBobberLand";

			public const string FISHING_TIME_OUT = "fishingTimeOut";
		}

		public static class MediaPlayer
		{
			public const string MOVIEAUDIO = "movieAudio";
		}

		public static class MoonShard
		{
			public const string MOONSHARD_IDLE = "moonShardIdle";

			/// <summary>
			/// The value is moonShardGet, which differs from the constant's name; lookups use the
			/// string itself.
			/// </summary>
			public const string MOONSHARD_RANGED_ARM = "moonShardGet";

			public const string MOONSHARD_RANGED_SHOOT = "moonShardShoot";
		}

		public static class Music
		{
			public const string IN_GAME_MUSIC = "InGameMusic";
		}

		public static class PhraseChat
		{
			public const string OPEN = "phraseChatOpen";

			public const string CLOSE = "phraseChatClose";

			public const string SPEECH = "phraseChatSpeech";
		}

		public static class Robot
		{
			public const string STOP = "robotStop";

			public const string START = "robotStart";

			public const string LOOP = "robotLoop";
		}

		public static class Spyling
		{
			public const string SPYLING_IDLE = "spylingIdle";
		}

		public static class UI
		{
			public const string POSITIVE = "clickPositive";

			public const string NEGATIVE = "clickNegative";

			public const string INVALID = "invalidSound";

			public const string INVALID_3D = "invalidSound3d";
		}
	}
}
