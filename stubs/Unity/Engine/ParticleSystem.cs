// Stand-in for Unity's ParticleSystem: values only. Play and Stop set isPlaying (false until the
// first Play: there is no play-on-awake); Emit counts the particles asked for. Nothing is
// simulated or drawn; no modules (main, emission, ...).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool playing;
        internal int emitted;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Emit(int count) { emitted += count; }
    }
}
