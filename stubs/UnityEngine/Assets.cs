// Plain stand-in for the Unity engine's asset and rendering types. Nothing is rendered: materials,
// shaders, textures and renderers hold their names and values, and a camera renders no images.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        DontSave = 52
    }

    public enum PrimitiveType
    {
        Plane = 4
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7,
        RGB565 = 4
    }

    /// <summary>Any shader is found and counts as supported; nothing is drawn with it.</summary>
    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public bool isSupported
        {
            get { return true; }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of the material, with its own property values.</summary>
        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            foreach (var property in source._properties)
            {
                _properties[property.Key] = property.Value;
            }
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return _properties.ContainsKey("_Color") ? (Color)_properties["_Color"] : Color.white; }
            set { _properties["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return _properties.ContainsKey("_MainTex") ? (Texture)_properties["_MainTex"] : null; }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string propertyName, float value)
        {
            _properties[propertyName] = value;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            _properties[propertyName] = vector;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _properties[propertyName] = texture;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public sealed partial class RenderTexture : Texture
    {
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture { width = width, height = height };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }

        public void DiscardContents()
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }

    public class Renderer : Component
    {
        private bool _materialCopied;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials { get; set; } = new Material[0];

        /// <summary>The renderer's own copy of its material, made on first use, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!_materialCopied)
                {
                    sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    _materialCopied = true;
                }

                return sharedMaterial;
            }
        }

        /// <summary>Nothing is drawn, so a renderer takes no room: its bounds sit at its position.</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Emits nothing; it keeps whether it is playing.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }

    /// <summary>A data asset; Resources.Load reads one from a JSON file of its fields.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(System.Type type)
        {
            return (ScriptableObject)System.Activator.CreateInstance(type, true);
        }
    }
}
