// Plain stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; each frame's labels,
// buttons, toggles, fields and windows are recorded as "Kind: text" lines (Engine.Drawn), and a
// driver's queued clicks and text (Engine.QueueClick, QueueText) are what the next frame returns.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static readonly List<string> queuedClicks = new List<string>();
        internal static readonly Dictionary<int, string> queuedText = new Dictionary<int, string>();
        internal static List<string> drawn = new List<string>();
        private static List<string> _clicks = new List<string>();
        private static Dictionary<int, string> _text = new Dictionary<int, string>();
        private static List<string> _drawing = new List<string>();
        private static int _fields;

        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
            Record("Label", text);
        }

        public static bool Button(Rect position, string text)
        {
            return Pressed("Button", text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Pressed("Toggle", text) ? !value : value;
        }

        /// <summary>
        /// The range and position are ignored and the value comes back unchanged, so unlike Unity,
        /// where dragging moves it, no slider ever changes here.
        /// </summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Record("Slider", value.ToString());
            return value;
        }

        internal static void Record(string kind, string text)
        {
            _drawing.Add(kind + ": " + text);
        }

        /// <summary>
        /// A press is matched by the control's text alone: each queued click is removed by the
        /// first control drawn with that text. Of two buttons with one label, only the first
        /// reports it.
        /// </summary>
        internal static bool Pressed(string kind, string text)
        {
            Record(kind, text);
            return _clicks.Remove(text);
        }

        internal static string Field(string text)
        {
            string typed;
            if (_text.TryGetValue(_fields++, out typed))
            {
                text = typed;
            }

            Record("TextField", text);
            return text;
        }

        internal static void BeginFrame()
        {
            _clicks = new List<string>(queuedClicks);
            _text = new Dictionary<int, string>(queuedText);
            queuedClicks.Clear();
            queuedText.Clear();
            _drawing = new List<string>();
            _fields = 0;
        }

        internal static void EndFrame()
        {
            drawn = _drawing;
        }

        internal static void Reset()
        {
            queuedClicks.Clear();
            queuedText.Clear();
            drawn = new List<string>();
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        /// <summary>
        /// The width and height are dropped and the begin/end layout calls do nothing, unlike
        /// Unity, where they size and place controls.
        /// </summary>
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.Record("Label", text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Record("Label", text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Pressed("Button", text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUI.Field(text);
        }

        /// <summary>Records the window's title, then draws its contents at once.</summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            GUI.Record("Window", text);
            func(id);
            return screenRect;
        }
    }
}
