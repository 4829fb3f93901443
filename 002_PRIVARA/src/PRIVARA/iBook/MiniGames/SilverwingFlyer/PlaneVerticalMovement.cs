/*
 * None is 0, so an unset value means no vertical move.
 */
namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
    public enum PlaneVerticalMovement
    {
        None,
        Up,
        Down
    }
}
