// Plain stand-in for the Unity engine's camera projection: nothing is drawn, but a perspective
// camera turns a point on the screen into a ray through the scene, and a point into the view.
using System;
using System.Linq;

namespace UnityEngine
{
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

        /// <summary>x and y run 0 to 1 across the view, z is the distance ahead.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }
    }
}
