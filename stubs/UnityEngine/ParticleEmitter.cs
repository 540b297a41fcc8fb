// Stand-in for UnityEngine.ParticleEmitter (Unity engine).
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
    }
}
