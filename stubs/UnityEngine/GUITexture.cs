// Stand-in for UnityEngine.GUITexture (Unity engine).
namespace UnityEngine
{
    public class GUITexture : Behaviour
    {
    }
}
