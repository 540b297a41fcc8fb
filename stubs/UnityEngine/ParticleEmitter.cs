// Stand-in for UnityEngine.ParticleEmitter and ParticleRenderer (Unity engine's legacy
// particles): they keep their values; nothing is emitted or drawn.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        /// <summary>Whether new particles are emitted.</summary>
        public bool emit { get; set; } = true;
    }

    public class ParticleRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
