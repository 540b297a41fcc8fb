// Stand-in for UnityEngine.ParticleSystem (Unity engine): Play and Stop set isPlaying; nothing is
// emitted or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }
}
