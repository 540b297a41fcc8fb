// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset outside the scene.
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
