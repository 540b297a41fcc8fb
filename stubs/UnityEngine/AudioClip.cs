// Stand-in for UnityEngine.AudioClip (Unity engine): a blank sound asset with a name.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
