// Plain stand-in for the Unity engine's Light and GUITexture: nothing is lit or drawn; they hold
// their values with the engine's defaults.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float spotAngle { get; set; } = 30f;
    }

    public sealed class GUITexture : Behaviour
    {
        public Texture texture { get; set; }

        public Rect pixelInset { get; set; }
    }
}
