// Stand-in for UnityEngine.Texture and Texture2D (Unity engine): blank image assets with a name.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
