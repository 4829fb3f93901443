// Plain stand-in for the Unity engine's GUIStyle: nothing is drawn, so a style only holds its
// values.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();

        public int fontSize { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }
}
