/*
 * Two input styles: Touch is 0 and Tilt is 1.
 */
namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
	public enum ControlStyle
	{
		Touch,
		Tilt
	}
}
