using UnityEngine;

namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
    /// <summary>
    /// The grid of places the Silverwing Flyer can fly to, and the banking rules of the movement
    /// actions. The grid is WORLD_POINTS_X by WORLD_POINTS_Y points spread evenly over the middle
    /// half of the view; index 0 is the left column and the bottom row.
    /// </summary>
    public static class PlaneMovementHelpers
    {
        /// <summary>
        /// Angles from straight up, in degrees, that split a direction into eight bands of 45
        /// degrees: up, up to the side, to the side, down to the side and down.
        /// </summary>
        public const float UP_THRESHOLD = 22.5f;
        public const float UP_SIDE_THRESHOLD = 67.5f;
        public const float DOWN_SIDE_THRESHOLD = 112.5f;
        public const float DOWN_THRESHOLD = 157.5f;

        private const int WORLD_POINTS_X = 3;
        private const int WORLD_POINTS_Y = 3;
        private const float VIEWPORT_MIN = 0.25f;
        private const float VIEWPORT_MAX = 0.75f;

        /// <summary>
        /// The grid's points in the world, planeCameraDistance in front of the camera.
        /// </summary>
        public static Vector3[,] CalculateWorldPoints(Camera camera, float planeCameraDistance)
        {
            Vector3[,] worldPoints = new Vector3[WORLD_POINTS_X, WORLD_POINTS_Y];
            for (int x = 0; x < WORLD_POINTS_X; x++)
            {
                for (int y = 0; y < WORLD_POINTS_Y; y++)
                {
                    worldPoints[x, y] = camera.ViewportToWorldPoint(new Vector3(ViewportPosition(x, WORLD_POINTS_X), ViewportPosition(y, WORLD_POINTS_Y), planeCameraDistance));
                }
            }

            return worldPoints;
        }

        /// <summary>
        /// The indices of the grid point nearest to a viewport position; positions outside the
        /// grid give its edge.
        /// </summary>
        public static void CalculateNearestWorldPointIndices(Vector2 viewportPosition, out int xIndex, out int yIndex)
        {
            xIndex = NearestIndex(viewportPosition.x, WORLD_POINTS_X);
            yIndex = NearestIndex(viewportPosition.y, WORLD_POINTS_Y);
        }

        /// <summary>
        /// One step from the current indices along each axis the direction points to, where the
        /// grid has room; an axis without room or direction keeps its index and no movement.
        /// </summary>
        public static void DetermineNewBankingAndPosition(Vector2 direction, int xIndex, int yIndex, out PlaneMovementData planeMovementData)
        {
            int xStep = Step(direction.x, xIndex, WORLD_POINTS_X);
            int yStep = Step(direction.y, yIndex, WORLD_POINTS_Y);

            planeMovementData = new PlaneMovementData
            {
                newXIndex = xIndex + xStep,
                newYIndex = yIndex + yStep,
                horizontalMovement = xStep > 0 ? PlaneHorizontalMovement.Right : xStep < 0 ? PlaneHorizontalMovement.Left : PlaneHorizontalMovement.None,
                verticalMovement = yStep > 0 ? PlaneVerticalMovement.Up : yStep < 0 ? PlaneVerticalMovement.Down : PlaneVerticalMovement.None
            };
        }

        /// <summary>
        /// 1 or -1 as the direction points up or down the grid's indices, where there is room;
        /// else 0.
        /// </summary>
        private static int Step(float direction, int index, int count)
        {
            if (direction > 0.0f && index < count - 1) return 1;
            if (direction < 0.0f && index > 0) return -1;
            return 0;
        }

        private static float ViewportPosition(int index, int count)
        {
            return VIEWPORT_MIN + (VIEWPORT_MAX - VIEWPORT_MIN) * index / (count - 1);
        }

        private static int NearestIndex(float viewportPosition, int count)
        {
            float step = (VIEWPORT_MAX - VIEWPORT_MIN) / (count - 1);
            return Mathf.Clamp(Mathf.RoundToInt((viewportPosition - VIEWPORT_MIN) / step), 0, count - 1);
        }
    }
}
