// Plain stand-in for the Unity engine's Application, Debug, PlayerPrefs, Resources and TextAsset:
// the log goes to standard output, PlayerPrefs persist to a file in the data folder, and
// Resources.Load reads the Resources folder next to the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        IPhonePlayer = 8,
        Android = 11
    }

    public sealed partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        /// <summary>The game's data folder; as the editor's Assets folder does, it holds the Resources folder.</summary>
        public static string dataPath
        {
            get
            {
                // Unlike Unity, reading this property creates the Data folder and, when its
                // Resources folder is absent, a symbolic link there to the program's Resources
                // folder.
                string path = Path.Combine(Engine.DataFolder, "Data");
                string resources = Path.Combine(path, "Resources");
                if (!Directory.Exists(resources))
                {
                    Directory.CreateDirectory(path);
                    Directory.CreateSymbolicLink(resources, Resources.Folder);
                }

                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Engine.DataFolder, "Persistent")).FullName; }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer here, whatever system runs the program; Unity reports the
            // platform the player actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            // Fixed at false here, where Unity gives true while running inside the editor.
            get { return false; }
        }

        public static bool isPlaying
        {
            // Fixed at true here, where Unity gives false in the editor outside play mode.
            get { return true; }
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        /// <summary>Nothing can be opened here, so the URL is written to the log.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }

        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static bool supportsImageEffects
        {
            // Always true here whatever the graphics hardware, where Unity asks the device; the
            // render texture checks below likewise answer true for every format.
            get { return true; }
        }

        public static bool supportsRenderTextures
        {
            get { return true; }
        }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
        {
            return true;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Fixed at false here, where Unity gives true in the editor and in development builds.
            get { return false; }
        }

        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            // The context object is ignored here; Unity uses it to point at that object in the
            // editor.
            Write(message, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception, LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            var callback = Application.logCallback;
            if (callback != null)
            {
                // The stack trace handed to the callback is always empty here, unlike Unity, which
                // passes the trace of the logging call.
                callback(text, string.Empty, type);
            }
        }
    }

    /// <summary>Keys and values kept in PlayerPrefs.json in the persistent data folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }

                return _values;
            }
        }

        internal static void Reload()
        {
            _values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            // Each change is written to the file at once here, where Unity keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement value;
            return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement value;
            return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes); }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }
    }

    /// <summary>
    /// Reads the Resources folder copied next to the program; a path names a file without its
    /// extension. A ScriptableObject type is read from a JSON file of its fields; anything else
    /// is a TextAsset.
    /// </summary>
    public static class Resources
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter(), new AssetReferenceConverter() }
        };

        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            return file == null ? null : LoadFile(file, systemTypeInstance);
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string directory = Path.Combine(Folder, path);
            if (!Directory.Exists(directory))
            {
                return new Object[0];
            }

            return Directory.GetFiles(directory, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => LoadFile(f, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        /// <summary>Every live object of the type, assets and inactive ones included.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.all.Select(o => o.Key).Where(o => !o.destroyed && type.IsInstanceOfType(o)).ToArray();
        }

        /// <summary>Nothing is held in memory for the loaded assets here, so there is nothing to free.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        private static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (ResourceFiles.Handles(file))
            {
                return ResourceFiles.Load(file, name, type);
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                using (var document = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    Populate(asset, document.RootElement);
                }

                return asset;
            }

            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, File.ReadAllBytes(file)) : null;
        }

        /// <summary>Sets the public and [SerializeField] fields that the JSON object names.</summary>
        private static void Populate(object target, JsonElement json)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != typeof(ScriptableObject); type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    JsonElement value;
                    if (json.TryGetProperty(field.Name, out value))
                    {
                        field.SetValue(target, JsonSerializer.Deserialize(value.GetRawText(), field.FieldType, Options));
                    }
                }
            }
        }

        /// <summary>The file the path names, its case ignored as the engine ignores it.</summary>
        private static string FindFile(string path)
        {
            string full = Path.Combine(Folder, path);
            return Directory.GetFiles(Folder, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .FirstOrDefault(f => string.Equals(Path.ChangeExtension(f, null), full, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>An asset field is written as the Resources path of the asset it refers to.</summary>
        private class AssetReferenceConverter : JsonConverter<Object>
        {
            public override bool CanConvert(Type typeToConvert)
            {
                return typeof(Object).IsAssignableFrom(typeToConvert);
            }

            public override Object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return reader.TokenType == JsonTokenType.String ? Load(reader.GetString(), typeToConvert) : null;
            }

            public override void Write(Utf8JsonWriter writer, Object value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value.name);
            }
        }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
