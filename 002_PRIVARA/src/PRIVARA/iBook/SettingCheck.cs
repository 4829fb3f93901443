/*
 * Four settings numbered 0 to 3, with OriginalVersion explicitly set to 0.
 */
namespace PRIVARA.iBook
{
	public enum SettingCheck
	{
		OriginalVersion = 0,
		NarrationOn,
		MusicOn,
		InteractionOn
	}
}
