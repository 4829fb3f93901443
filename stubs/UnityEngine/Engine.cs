// Plain stand-in for the Unity engine's player loop. It keeps the live game objects and runs their
// scripts' messages in Unity's order: Awake and OnEnable when a script comes alive, Start before its
// first Update, then each frame Update, delayed calls, coroutines, LateUpdate, OnGUI, end-of-frame
// coroutines and the destruction of what was destroyed. Time advances by a fixed step per frame.
// A driver (the start, or a test) calls Step or Run, and feeds input through the Queue* calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _routines = new List<Coroutine>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        /// <summary>Seconds of game time that one frame advances.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>When set, Run sleeps so that frames keep pace with the clock.</summary>
        public static bool RealTime;

        /// <summary>The folder that holds the data path, the persistent data and PlayerPrefs.</summary>
        public static string DataFolder = AppContext.BaseDirectory;

        public static bool QuitRequested { get; private set; }

        public static IEnumerable<GameObject> GameObjects
        {
            get { return _gameObjects.Where(g => !g.destroyed).ToArray(); }
        }

        /// <summary>Runs frames until Application.Quit is called or the count is reached.</summary>
        public static void Run(int maxFrames)
        {
            var clock = Stopwatch.StartNew();
            for (int frame = 0; frame < maxFrames && !QuitRequested; frame++)
            {
                Step();
                int wait = (int)((frame + 1) * FrameTime * 1000f - clock.ElapsedMilliseconds);
                if (RealTime && wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step()
        {
            Input.BeginFrame();

            foreach (var behaviour in Live())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    var result = Call(behaviour, "Start");
                    if (result is IEnumerator)
                    {
                        behaviour.StartCoroutine((IEnumerator)result);
                    }
                }
            }

            Collider.SendTriggers();
            Send(Live().Where(b => b.started), "Update");
            RunInvokes();
            RunRoutines(false);
            Send(Live().Where(b => b.started), "LateUpdate");
            GUI.BeginFrame();
            // OnGUI is sent once a frame here. Unity calls it several times a frame: once for
            // layout, then again for each event, such as a repaint or a key press.
            Send(Live().Where(b => b.started), "OnGUI");
            GUI.EndFrame();
            RunRoutines(true);
            Application.LoadPendingLevels();

            foreach (var pending in _destroys.Where(d => d.Value <= Time.time).ToArray())
            {
                _destroys.Remove(pending);
                DestroyNow(pending.Key);
            }

            Input.EndFrame();
            // Audio is mixed once per frame on the loop's own thread, so every OnAudioFilterRead
            // runs inside Step, in step with the frames. In Unity the mixer runs on a separate
            // audio thread and calls those filters on its own schedule.
            AudioSource.Mix(FrameTime);
            Time.Advance(FrameTime);
        }

        /// <summary>Application.Quit: every script hears OnApplicationQuit and the loop ends.</summary>
        public static void Quit()
        {
            if (!QuitRequested)
            {
                QuitRequested = true;
                Send(Live(), "OnApplicationQuit");
            }
        }

        /// <summary>The application goes to the background or comes back.</summary>
        public static void Pause(bool paused)
        {
            Send(Live(), "OnApplicationPause", paused);
        }

        /// <summary>Quits if not yet done, then destroys every object, as a player does on exit.</summary>
        public static void Shutdown()
        {
            Quit();
            foreach (var gameObject in GameObjects.Where(g => g.transform.parent == null))
            {
                DestroyNow(gameObject);
            }
        }

        /// <summary>Starts again from nothing: no objects, time zero, no input (for tests).</summary>
        public static void Reset()
        {
            Shutdown();
            _gameObjects.Clear();
            _behaviours.Clear();
            _routines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            QuitRequested = false;
            AudioListener.pause = false;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Application.RegisterLogCallback(null);
            PlayerPrefs.Reload();
            Application.ResetLevels();
        }

        public static void QueueTouch(Vector2 position, TouchPhase phase)
        {
            Input.Queue(position, phase);
        }

        public static void QueueMouse(Vector2 position, int button, bool down)
        {
            Input.QueueMouse(position, button, down);
        }

        public static void QueueKey(KeyCode key, bool down)
        {
            Input.QueueKey(key, down);
        }

        /// <summary>Holds an input axis (such as "Horizontal", "Vertical") at this value until changed.</summary>
        public static void QueueAxis(string axisName, float value)
        {
            Input.SetAxis(axisName, value);
        }

        /// <summary>Holds the gyroscope's rotation rate (radians a second about x, y, z) and gravity until changed.</summary>
        public static void QueueGyro(Vector3 rotationRate, Vector3 gravity)
        {
            Input.gyro.Set(rotationRate, gravity);
        }

        /// <summary>Clicks the IMGUI button or toggle with this text on the next frame.</summary>
        public static void QueueClick(string text)
        {
            GUI.queuedClicks.Add(text);
        }

        /// <summary>Types text into the IMGUI text field at this place in the draw order on the next frame.</summary>
        public static void QueueText(int field, string text)
        {
            GUI.queuedText[field] = text;
        }

        /// <summary>What the last frame's OnGUI drew, as "Kind: text" lines.</summary>
        public static IList<string> Drawn
        {
            get { return GUI.drawn; }
        }

        internal static void Register(GameObject gameObject)
        {
            _gameObjects.Add(gameObject);
        }

        /// <summary>Takes a game object out of the scene, as an asset is: Shutdown and Reset leave it be.</summary>
        internal static void Unregister(GameObject gameObject)
        {
            _gameObjects.Remove(gameObject);
        }

        internal static void Added(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null)
            {
                return;
            }

            _behaviours.Add(behaviour);
            if (behaviour.gameObject.activeInHierarchy)
            {
                Activate(behaviour);
            }
        }

        internal static void ActiveChanged(GameObject gameObject, bool active)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (active && behaviour.gameObject.activeInHierarchy)
                {
                    Activate(behaviour);
                }
                else if (!active && behaviour.awoken)
                {
                    StopRoutines(behaviour, r => true);
                    if (behaviour.enabled)
                    {
                        Call(behaviour, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && behaviour.awoken && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
            }
        }

        private static void Activate(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }

            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "OnEnable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        /// <summary>Scripts hear OnDisable and OnDestroy; a game object takes its children with it.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }

            var gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (var child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }

                foreach (var component in gameObject.components.ToArray())
                {
                    DestroyNow(component);
                }

                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.parent.children.Remove(gameObject.transform);
                }

                _gameObjects.Remove(gameObject);
            }

            var behaviour = obj as MonoBehaviour;
            if (behaviour != null && behaviour.awoken)
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "OnDisable");
                }

                Call(behaviour, "OnDestroy");
                StopRoutines(behaviour, r => true);
                _invokes.RemoveAll(i => i.owner == behaviour);
            }

            _behaviours.Remove(behaviour);
            obj.destroyed = true;
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return _behaviours.ToArray().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        private static void Send(IEnumerable<MonoBehaviour> behaviours, string methodName, object value = null)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, methodName, value);
                }
            }
        }

        /// <summary>Calls a script's method by name, of any visibility; false when it has none.</summary>
        internal static bool Call(MonoBehaviour behaviour, string methodName, object value)
        {
            var method = Find(behaviour.GetType(), methodName, true) ?? Find(behaviour.GetType(), methodName, false);
            if (method == null)
            {
                return false;
            }

            Invoke(behaviour, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        private static object Call(MonoBehaviour behaviour, string methodName)
        {
            var method = Find(behaviour.GetType(), methodName, false);
            return method == null ? null : Invoke(behaviour, method, null);
        }

        private static object Invoke(MonoBehaviour behaviour, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
                return null;
            }
        }

        /// <summary>The most derived method of that name, taking one argument or none.</summary>
        internal static MethodInfo Find(Type type, string methodName, bool withArgument)
        {
            string key = type.FullName + "." + methodName + (withArgument ? "(1)" : "()");
            MethodInfo found;
            if (!_methods.TryGetValue(key, out found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var current = type; found == null && current != null && current != typeof(MonoBehaviour); current = current.BaseType)
                {
                    found = current.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (withArgument ? 1 : 0));
                }

                _methods[key] = found;
            }

            return found;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
                coroutine.done = true;
            }
            else if (Advance(coroutine))
            {
                _routines.Add(coroutine);
            }

            return coroutine;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var coroutine in _routines.Where(r => r.owner == owner && match(r)))
            {
                coroutine.done = true;
            }

            _routines.RemoveAll(r => r.done);
        }

        /// <summary>Runs the routine to its next yield; false when it has ended.</summary>
        private static bool Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                var top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    coroutine.done = true;
                    return false;
                }

                if (!moved)
                {
                    coroutine.stack.Pop();
                    coroutine.done = coroutine.stack.Count == 0;
                    continue;
                }

                object current = top.Current;
                if (current is IEnumerator)
                {
                    coroutine.stack.Push((IEnumerator)current);
                    continue;
                }

                coroutine.yieldedFrame = Time.frameCount;
                coroutine.resumeAt = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).seconds : 0f;
                coroutine.atEndOfFrame = current is WaitForEndOfFrame;
                coroutine.waitingFor = current as Coroutine;
                coroutine.waitingForOperation = current as AsyncOperation;
                return true;
            }

            return false;
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (var coroutine in _routines.ToArray())
            {
                bool ready = coroutine.atEndOfFrame == endOfFrame &&
                    (endOfFrame || coroutine.yieldedFrame < Time.frameCount) &&
                    Time.time >= coroutine.resumeAt &&
                    (coroutine.waitingFor == null || coroutine.waitingFor.done) &&
                    (coroutine.waitingForOperation == null || coroutine.waitingForOperation.isDone);
                if (ready && !coroutine.done && !Advance(coroutine))
                {
                    _routines.Remove(coroutine);
                }
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            _invokes.Add(new Invocation { owner = owner, methodName = methodName, time = Time.time + delay, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            _invokes.RemoveAll(i => i.owner == owner && i.methodName == methodName);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return _invokes.Any(i => i.owner == owner && i.methodName == methodName);
        }

        private static void RunInvokes()
        {
            foreach (var invocation in _invokes.Where(i => i.time <= Time.time).ToArray())
            {
                if (invocation.repeatRate < 0f)
                {
                    _invokes.Remove(invocation);
                }
                else
                {
                    invocation.time += Math.Max(invocation.repeatRate, FrameTime);
                }

                Call(invocation.owner, invocation.methodName);
            }
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running routine: a stack of nested enumerators and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int yieldedFrame;
        internal float resumeAt;
        internal bool atEndOfFrame;
        internal Coroutine waitingFor;
        internal AsyncOperation waitingForOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.root = root;
            this.methodName = methodName;
            stack.Push(root);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Something that finishes over frames; a routine that yields it waits until it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }

        /// <summary>While false, a level that has loaded waits at 0.9 progress before it activates.</summary>
        public bool allowSceneActivation { get; set; } = true;

        public float progress
        {
            // Progress jumps straight from 0 to 1, or waits at 0.9 while activation is held back.
            // Unity reports values that climb from 0 toward 0.9 while a level loads.
            get { return isDone ? 1f : allowSceneActivation ? 0f : 0.9f; }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime
        {
            // Every frame lasts exactly FrameTime here, scaled by timeScale, whereas Unity
            // measures the real time since the last frame. For example, with the default FrameTime
            // of 1/30 and a timeScale of 0.5, deltaTime is 1/60 on every frame.
            get { return Engine.FrameTime * timeScale; }
        }

        public static float unscaledDeltaTime
        {
            // This is always FrameTime, however long the frame really took. In Unity it is the
            // measured, unscaled length of the last frame.
            get { return Engine.FrameTime; }
        }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        internal static float levelLoadTime;

        internal static void Advance(float seconds)
        {
            time += seconds * timeScale;
            // Here realtimeSinceStartup counts frame steps, not the wall clock as in Unity. It
            // grows by FrameTime each Step, ignores timeScale, and does not see the time Run
            // sleeps or the time a slow frame takes.
            realtimeSinceStartup += seconds;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
            levelLoadTime = 0f;
        }
    }
}
