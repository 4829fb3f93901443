/*
 * None is 0, so an unset value means no horizontal move.
 */
namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
	public enum PlaneHorizontalMovement
	{
		None,
		Left,
		Right
	}
}
