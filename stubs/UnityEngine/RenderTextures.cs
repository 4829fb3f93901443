// Plain stand-in for the Unity engine's rendering into textures. Nothing is rendered: a camera keeps
// the render texture it is given, the active render texture is kept, and reading pixels into a
// texture reads nothing, since textures hold no pixels here. A collider casts a ray against its own
// bounds.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public sealed partial class Camera
    {
        public RenderTexture targetTexture { get; set; }

        public void Render()
        {
        }
    }

    public sealed partial class RenderTexture
    {
        internal RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public bool Create()
        {
            return true;
        }
    }

    public partial class Texture2D
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }
    }

    public partial class Collider
    {
        /// <summary>Where the ray enters this collider within maxDistance; other colliders are not in its way.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float distance;
            bool hit = Physics.Enter(ray, bounds, out distance) && distance <= maxDistance;
            hitInfo = hit ? new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = this } : new RaycastHit();
            return hit;
        }
    }
}
