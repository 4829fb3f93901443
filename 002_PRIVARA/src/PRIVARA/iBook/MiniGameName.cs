/*
 * Two mini-games: SilverWingFlyer is 0 and GigglePigs is 1.
 */
namespace PRIVARA.iBook
{
	public enum MiniGameName
	{
		SilverWingFlyer,

		GigglePigs
	}
}
