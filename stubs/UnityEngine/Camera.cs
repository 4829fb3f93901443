// Plain stand-in for the Unity engine's Camera and Gizmos. Nothing is rendered: a camera keeps its
// projection settings and maps points between the screen, the view and the world, orthographic or
// perspective, and turns a point on the screen into a ray; gizmos draw nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public bool isOrthoGraphic
        {
            get { return orthographic; }
            set { orthographic = value; }
        }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public int cullingMask { get; set; } = -1;

        public float depth { get; set; }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        /// <summary>The enabled cameras on active game objects.</summary>
        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
        }

        /// <summary>A pixel position (z: distance in front of the camera) as a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            var local = new Vector3((position.x / pixelWidth - 0.5f) * 2f * halfHeight * aspect, (position.y / pixelHeight - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A world point as a pixel position, with its distance in front of the camera as z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            return new Vector3((local.x / (2f * halfHeight * aspect) + 0.5f) * pixelWidth, (local.y / (2f * halfHeight) + 0.5f) * pixelHeight, local.z);
        }

        /// <summary>x and y run 0 to 1 across the view, z is the distance ahead.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        /// <summary>A view point (x and y 0 to 1, z the distance ahead) as a world point.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
        }

        /// <summary>A ray from the camera through the pixel; (0, 0) is the bottom left of the screen.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 direction = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
            return new Ray(orthographic ? ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)) : transform.position, orthographic ? transform.forward : direction);
        }

        private float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
