// Stand-in for UnityEngine.GUITexture (Unity engine): a flat image on the screen. The files only
// require it on an object (DemoMenu) and set nothing on it; nothing is drawn.
namespace UnityEngine
{
    public class GUITexture : Behaviour
    {
    }
}
