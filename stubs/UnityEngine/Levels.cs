// Plain stand-in for the Unity engine's level loading. A level is a name; its contents are not
// written. A level loads at the end of the frame it is asked for (an async one once its scene may
// activate): every root object not kept with DontDestroyOnLoad is destroyed (an additive load keeps
// them), the objects of a loaded scene bundle of that name become its root objects, and every
// script hears OnLevelWasLoaded. Levels are numbered in the order they are first loaded, from the
// starting level's 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class Application
    {
        private static readonly List<string> _levels = new List<string> { string.Empty };
        private static readonly List<LevelLoad> _pendingLevels = new List<LevelLoad>();

        public static string loadedLevelName { get; private set; } = string.Empty;

        public static int loadedLevel
        {
            get { return _levels.IndexOf(loadedLevelName); }
        }

        public static void LoadLevel(string name)
        {
            LoadLevelAsync(name);
        }

        public static void LoadLevelAdditive(string name)
        {
            LoadLevelAdditiveAsync(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return QueueLevel(name, false);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return QueueLevel(name, true);
        }

        private static AsyncOperation QueueLevel(string name, bool additive)
        {
            var load = new LevelLoad { name = name, additive = additive };
            _pendingLevels.Add(load);
            return load;
        }

        /// <summary>The engine calls this at the end of each frame.</summary>
        internal static void LoadPendingLevels()
        {
            foreach (var load in _pendingLevels.Where(l => l.allowSceneActivation).ToArray())
            {
                _pendingLevels.Remove(load);
                if (!load.additive)
                {
                    foreach (var root in Engine.GameObjects.Where(g => g.transform.parent == null && !g.keptOnLoad))
                    {
                        Engine.DestroyNow(root);
                    }
                }

                AssetBundle.MakeScene(load.name);
                if (!_levels.Contains(load.name))
                {
                    _levels.Add(load.name);
                }

                loadedLevelName = load.name;
                Time.levelLoadTime = Time.time;
                foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                {
                    Engine.Call(behaviour, "OnLevelWasLoaded", loadedLevel);
                }

                load.isDone = true;
            }
        }

        internal static void ResetLevels()
        {
            _levels.RemoveRange(1, _levels.Count - 1);
            _pendingLevels.Clear();
            loadedLevelName = string.Empty;
            AssetBundle.loaded.Clear();
        }

        private sealed class LevelLoad : AsyncOperation
        {
            public string name;
            public bool additive;
        }
    }
}
