// Stand-in for UnityEngine.Screen (Unity engine): a fixed 1280x720 screen in landscape.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3
    }
}
