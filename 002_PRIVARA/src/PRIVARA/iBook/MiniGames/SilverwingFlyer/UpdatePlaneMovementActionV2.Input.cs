using UnityEngine;

namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
    public partial class UpdatePlaneMovementActionV2
    {
        /// <summary>
        /// The viewport position the input asks the plane to fly to: a tap or the mouse gives its
        /// own place, a turn of the device (when gyro controls are on) a step from the plane's
        /// current position. A tap wins over the gyro. Returns false when there is no input.
        /// </summary>
        private bool HandleInput(Vector2 currentPosition, out Vector2 nextPosition)
        {
            if (IsMouseOrTapInput)
            {
                Vector3 screenPosition = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
                Camera camera = viewPortCamera.Value as Camera;
                nextPosition = camera.ScreenToViewportPoint(screenPosition);
                return true;
            }

            if (_isGyroEnabled && IsGyroInput)
            {
                nextPosition = currentPosition + ObtainActualGyroInput(ObtainRawGyroInput());
                return true;
            }

            nextPosition = currentPosition;
            return false;
        }
    }
}
