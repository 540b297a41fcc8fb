// Stand-in for UnityEngine.AudioSource (Unity engine).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }
}
