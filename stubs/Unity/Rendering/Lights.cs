// Stand-in for Unity's Light and ReflectionProbe: the values the scripts set. Nothing is lit or
// rendered; RenderProbe only hands out a new render id.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public sealed class ReflectionProbe : Behaviour
    {
        private static int lastRenderId;

        public Texture customBakedTexture { get; set; }

        public int RenderProbe(RenderTexture targetTexture = null) { return ++lastRenderId; }
    }
}
