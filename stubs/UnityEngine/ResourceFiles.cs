// Plain stand-in for the Unity engine's imported assets in Resources: a .ttf or .otf file is a
// font, a .wav file an audio clip, and a .prefab file a prefab: a JSON object of the root game
// object's name, layer and components, each component with the values of its public fields and
// properties. A prefab is built once, under an inactive holder that is not in the scene, so it is
// a template that lives on as assets do; Instantiate makes live copies of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    internal static class ResourceFiles
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private static GameObject _holder;

        internal static bool Handles(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".ttf":
                case ".otf":
                case ".wav":
                case ".prefab":
                    return true;
            }

            return false;
        }

        /// <summary>The asset in the file, or null when it is not of the type asked for.</summary>
        internal static Object Load(string file, string name, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension == ".wav" && type.IsAssignableFrom(typeof(AudioClip)))
            {
                var clip = new AudioClip { name = name };
                clip.LoadWav(File.ReadAllBytes(file));
                return clip;
            }

            if (extension != ".wav" && extension != ".prefab" && type.IsAssignableFrom(typeof(Font)))
            {
                return new Font { name = name };
            }

            if (extension == ".prefab" && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                var prefab = Prefab(file);
                return type.IsAssignableFrom(typeof(GameObject)) ? prefab : prefab.GetComponent(type);
            }

            return null;
        }

        private static GameObject Prefab(string file)
        {
            GameObject prefab;
            if (_prefabs.TryGetValue(file, out prefab) && prefab != null)
            {
                return prefab;
            }

            if (_holder == null)
            {
                _holder = new GameObject("Resources");
                _holder.SetActive(false);
                Engine.Unregister(_holder);
            }

            using (var document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var json = document.RootElement;
                prefab = new GameObject(json.GetProperty("name").GetString());
                prefab.transform.parent = _holder.transform;
                JsonElement layer;
                prefab.layer = json.TryGetProperty("layer", out layer) ? layer.GetInt32() : 0;
                foreach (var component in json.GetProperty("components").EnumerateObject())
                {
                    Set(prefab.AddComponent(component.Name), component.Value);
                }
            }

            _prefabs[file] = prefab;
            return prefab;
        }

        private static void Set(Component component, JsonElement values)
        {
            foreach (var value in values.EnumerateObject())
            {
                var field = component.GetType().GetField(value.Name, BindingFlags.Instance | BindingFlags.Public);
                if (field != null)
                {
                    field.SetValue(component, JsonSerializer.Deserialize(value.Value.GetRawText(), field.FieldType, Options));
                }
                else
                {
                    var property = component.GetType().GetProperty(value.Name, BindingFlags.Instance | BindingFlags.Public);
                    property.SetValue(component, JsonSerializer.Deserialize(value.Value.GetRawText(), property.PropertyType, Options));
                }
            }
        }
    }
}
