// Stand-in for the Unity engine (UnityEngine): drawing assets (Sprite, Texture, Texture2D, Material, Shader), state only.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A picture asset; only its name and texture.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    /// <summary>Base of textures: size.</summary>
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    /// <summary>A 2D texture; pixels are not kept.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        public void Apply() { }
    }

    /// <summary>A shader known by name; Find knows a short list of built-in names.</summary>
    public class Shader : Object
    {
        private static readonly string[] s_Known =
        {
            "Standard", "Sprites/Default", "Hidden/Post FX/Bloom",
        };
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        private Shader() { }

        /// <summary>The shader of that name, or null when it is not one of the known names.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (s_Shaders.TryGetValue(name, out shader)) return shader;
            if (System.Array.IndexOf(s_Known, name) < 0) return null;
            shader = new Shader { name = name };
            s_Shaders[name] = shader;
            return shader;
        }

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_PropertyIds.TryGetValue(name, out id))
            {
                id = s_PropertyIds.Count + 1;
                s_PropertyIds[name] = id;
            }
            return id;
        }
    }

    /// <summary>A material: shader and property values kept in dictionaries.</summary>
    public class Material : Object
    {
        public Shader shader { get; set; }

        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
        public float GetFloat(int nameID) { float v; return m_Floats.TryGetValue(nameID, out v) ? v : 0f; }

        public void SetColor(string name, Color value) { m_Colors[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(Shader.PropertyToID(name), out c) ? c : Color.white; }
    }
}
