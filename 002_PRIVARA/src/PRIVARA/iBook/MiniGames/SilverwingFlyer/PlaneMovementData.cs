/*
 * Bundles a plane's target grid indices with its vertical and horizontal move directions.
 */
namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
    public struct PlaneMovementData
    {
        public int newXIndex;
        public int newYIndex;
        public PlaneVerticalMovement verticalMovement;
        public PlaneHorizontalMovement horizontalMovement;
    }
}
