// Stand-in for UnityEngine.Handheld and its movie enums (Unity engine): there is no phone, so a
// vibration or a full-screen movie is logged and the call returns at once.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path + " (not played)");
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFit = 1,
        AspectFill = 2,
        Fill = 3
    }
}
