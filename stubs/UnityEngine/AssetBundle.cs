// Plain stand-in for the Unity engine's asset bundles. A bundle file is a JSON object that names the
// objects it holds and, for a scene's bundle, the scene: {"scene": "Page05", "objects": ["Tree"]}.
// WWW.LoadFromCacheOrDownload keeps each version it downloads in a cache folder in the data folder
// and reads it from there afterwards. Load makes the named object as a template that Instantiate
// copies; loading the level of a scene's bundle makes its objects as the level's root objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        private readonly string _scene;
        private readonly string[] _objects;

        /// <summary>Holds the loaded objects, inactive and kept across levels, as assets are.</summary>
        private GameObject _assets;

        internal AssetBundle(string name, byte[] bytes)
        {
            this.name = name;
            using (var document = JsonDocument.Parse(bytes))
            {
                JsonElement value;
                _scene = document.RootElement.TryGetProperty("scene", out value) ? value.GetString() : null;
                _objects = document.RootElement.GetProperty("objects").EnumerateArray().Select(o => o.GetString()).ToArray();
            }

            loaded.Add(this);
        }

        public bool Contains(string name)
        {
            return _objects.Contains(name);
        }

        /// <summary>A game object of that name, when the bundle holds it.</summary>
        public Object Load(string name, Type type)
        {
            if (!Contains(name) || !type.IsAssignableFrom(typeof(GameObject)))
            {
                return null;
            }

            if (_assets == null)
            {
                _assets = new GameObject(this.name) { keptOnLoad = true };
                _assets.SetActive(false);
            }

            var asset = _assets.transform.Find(name);
            if (asset == null)
            {
                asset = new GameObject(name).transform;
                asset.SetParent(_assets.transform, false);
            }

            return asset.gameObject;
        }

        internal static void MakeScene(string sceneName)
        {
            foreach (var bundle in loaded.Where(b => b._scene == sceneName))
            {
                foreach (var name in bundle._objects)
                {
                    new GameObject(name);
                }
            }
        }
    }

    public sealed partial class WWW
    {
        private AssetBundle _assetBundle;

        private WWW(string url, Task<byte[]> download)
        {
            this.url = url;
            _download = download;
        }

        /// <summary>The bundle that was downloaded, the same one each time it is asked for.</summary>
        public AssetBundle assetBundle
        {
            get { return _assetBundle ?? (_assetBundle = new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(url).LocalPath), bytes)); }
        }

        /// <summary>The cached copy of this version of the file, or a download that is then cached.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string cached = Path.Combine(Engine.DataFolder, "Cache", Uri.EscapeDataString(url) + "." + version);
            return new WWW(url, Task.Run(async () =>
            {
                if (!File.Exists(cached))
                {
                    byte[] downloaded = await Fetch(url);
                    Directory.CreateDirectory(Path.GetDirectoryName(cached));
                    File.WriteAllBytes(cached, downloaded);
                }

                return File.ReadAllBytes(cached);
            }));
        }
    }
}
