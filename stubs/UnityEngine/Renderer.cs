// Stand-in for UnityEngine.Renderer, MeshRenderer and TrailRenderer (Unity engine): they keep
// their values; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>How long the trail is, in seconds.</summary>
        public float time { get; set; } = 5f;
    }
}
