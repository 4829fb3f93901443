// Plain stand-in for the Unity engine's camera projection and screen: nothing is drawn, but a
// perspective camera turns a point on a screen of a fixed size into a ray through the scene.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }
    }

    public sealed partial class Camera
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>A ray from the camera through the pixel; (0, 0) is the bottom left of the screen.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3((position.x * 2f / Screen.width - 1f) * halfWidth, (position.y * 2f / Screen.height - 1f) * halfHeight, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
