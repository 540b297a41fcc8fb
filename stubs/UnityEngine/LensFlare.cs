// Stand-in for UnityEngine.LensFlare (Unity engine): keeps its values; nothing is drawn.
namespace UnityEngine
{
    public class LensFlare : Behaviour
    {
        public float fadeSpeed { get; set; } = 3f;
    }
}
