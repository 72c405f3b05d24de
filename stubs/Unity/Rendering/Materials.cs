// Stand-in for Unity's textures, shaders, materials, Graphics.Blit and sprites: values only.
// Shader property ids are stable per name, global vectors and material properties are kept in
// dictionaries and given back. Nothing is compiled, rendered or loaded; Blit does nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width; this.height = height; this.depth = depth;
        }

        public int depth { get; set; }

        /// <summary>
        /// The body is empty here, unlike Unity, where Release frees the render texture's hardware
        /// resources and the texture is created again the next time it is used.
        /// </summary>
        public void Release() { }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        /// <summary>Values set with SetGlobalVector, by property name.</summary>
        internal static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

        /// <summary>A placeholder shader asset for the host.</summary>
        internal Shader(string name) { this.name = name; }

        public static int PropertyToID(string name)
        {
            if (!propertyIds.TryGetValue(name, out int id)) propertyIds[name] = id = propertyIds.Count + 1;
            return id;
        }

        public static void SetGlobalVector(string name, Vector4 value) { globalVectors[name] = value; }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private static readonly int ColorId = Shader.PropertyToID("_Color");

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return floats.TryGetValue(nameID, out float v) ? v : 0f; }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return colors.TryGetValue(nameID, out Color v) ? v : Color.white; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        /// <summary>A blank placeholder sprite of the given size, named after its role.</summary>
        internal static Sprite Create(string name, float width = 100, float height = 100)
        {
            Texture2D texture = new Texture2D((int)width, (int)height) { name = name };
            return new Sprite { name = name, rect = new Rect(0, 0, width, height), texture = texture };
        }

        private Sprite() { }
    }
}
