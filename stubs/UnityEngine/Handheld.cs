// Stand-in for UnityEngine.Handheld and its movie enums (Unity engine): there is no phone, so a
// full-screen movie is logged and the call returns at once.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path + " (not played)");
        }
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 2
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit = 1
    }
}
