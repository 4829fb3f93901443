// Plain stand-in for the Unity engine's Screen: nothing is shown, so the screen is a fixed
// 1024 by 768 pixels.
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
}
