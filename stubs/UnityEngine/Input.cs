// Plain stand-in for the Unity engine's Input: touches, the mouse and keys as a driver queued them
// for the frame (Engine.QueueTouch, QueueMouse, QueueKey) and axes held at a value (QueueAxis);
// taps are counted as a device counts them; gyroscope readings held at a value (QueueGyro).
// Nothing is read from a device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Space = 32,
        BackQuote = 96,
        KeypadEnter = 271,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }

        public Vector2 position { get; internal set; }

        public TouchPhase phase { get; internal set; }

        public int tapCount { get; internal set; }

        public float deltaTime { get; internal set; }
    }

    public static class Input
    {
        /// <summary>The most seconds from a tap's end to the next touch for the two to count as one multi-tap.</summary>
        private const float TAP_INTERVAL = 0.3f;

        private static readonly Dictionary<int, Finger> _fingers = new Dictionary<int, Finger>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly List<Touch> _queuedTouches = new List<Touch>();
        private static readonly List<KeyValuePair<int, bool>> _queuedMouse = new List<KeyValuePair<int, bool>>();
        private static readonly List<KeyValuePair<KeyCode, bool>> _queuedKeys = new List<KeyValuePair<KeyCode, bool>>();
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<int> _mouseHeld = new HashSet<int>();
        private static readonly HashSet<int> _mouseDown = new HashSet<int>();
        private static readonly HashSet<int> _mouseUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static Vector3 _queuedMousePosition;

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static Vector3 mousePosition { get; private set; }

        public static Gyroscope gyro { get; } = new Gyroscope();

        public static bool GetMouseButton(int button)
        {
            return _mouseHeld.Contains(button) || _mouseUp.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _mouseDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return _mouseUp.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _keysUp.Contains(key);
        }

        /// <summary>
        /// An axis nobody set gives 0 here, whereas Unity throws for an axis name that is not set
        /// up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        /// <summary>
        /// The fingerId is the touch's order among this frame's queued touches. The same finger
        /// must be queued at the same place each frame to keep its tap count and timing.
        /// </summary>
        internal static void Queue(Vector2 position, TouchPhase phase)
        {
            _queuedTouches.Add(Tracked(new Touch { fingerId = _queuedTouches.Count, position = position, phase = phase }));
        }

        /// <summary>Counts the finger's taps and the time since it last began or moved, as a device does.</summary>
        private static Touch Tracked(Touch touch)
        {
            Finger finger;
            if (!_fingers.TryGetValue(touch.fingerId, out finger))
            {
                _fingers[touch.fingerId] = finger = new Finger { endedAt = float.NegativeInfinity };
            }

            if (touch.phase == TouchPhase.Began)
            {
                // A touch beginning 0.2 s after the finger's last end raises its tap count by one.
                // One beginning 0.5 s later restarts the count at 1.
                finger.tapCount = Time.time - finger.endedAt <= TAP_INTERVAL ? finger.tapCount + 1 : 1;
                finger.changedAt = Time.time;
            }

            touch.tapCount = finger.tapCount;
            touch.deltaTime = Time.time - finger.changedAt;
            if (touch.phase == TouchPhase.Moved)
            {
                finger.changedAt = Time.time;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                finger.endedAt = Time.time;
            }

            return touch;
        }

        internal static void QueueMouse(Vector2 position, int button, bool down)
        {
            // The mouse position moves only together with a queued press or release, so there is
            // no pointer motion without a button event, unlike Unity.
            _queuedMousePosition = position;
            _queuedMouse.Add(new KeyValuePair<int, bool>(button, down));
        }

        internal static void QueueKey(KeyCode key, bool down)
        {
            _queuedKeys.Add(new KeyValuePair<KeyCode, bool>(key, down));
        }

        /// <summary>What was queued becomes this frame's input.</summary>
        internal static void BeginFrame()
        {
            _touches = _queuedTouches.ToArray();
            _queuedTouches.Clear();
            mousePosition = _queuedMousePosition;
            foreach (var press in _queuedMouse)
            {
                (press.Value ? _mouseDown : _mouseUp).Add(press.Key);
                if (press.Value)
                {
                    _mouseHeld.Add(press.Key);
                }
                else
                {
                    _mouseHeld.Remove(press.Key);
                }
            }

            foreach (var press in _queuedKeys)
            {
                (press.Value ? _keysDown : _keysUp).Add(press.Key);
            }

            _queuedMouse.Clear();
            _queuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            // Touches last one frame, so a finger held over several frames must be queued again
            // before each one.
            _touches = new Touch[0];
            _mouseDown.Clear();
            _mouseUp.Clear();
            _keysDown.Clear();
            _keysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            _queuedTouches.Clear();
            _queuedMouse.Clear();
            _queuedKeys.Clear();
            _fingers.Clear();
            _axes.Clear();
            gyro.Reset();
            _mouseHeld.Clear();
            _queuedMousePosition = Vector3.zero;
            mousePosition = Vector3.zero;
        }

        private class Finger
        {
            public int tapCount;
            public float changedAt;
            public float endedAt;
        }
    }
}
