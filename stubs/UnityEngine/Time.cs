// Stand-in for UnityEngine.Time (Unity engine): a fixed step of 1/30 s a frame, so runs are
// repeatable; timeScale scales the game time as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 30f;

        public static float timeScale = 1f;

        public static float deltaTime { get { return Step * timeScale; } }
        public static float fixedDeltaTime { get; set; } = Step;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; internal set; }

        internal static float levelLoadTime;

        internal static void Advance()
        {
            time += deltaTime;
            realtimeSinceStartup += Step;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f; time = 0f; realtimeSinceStartup = 0f; frameCount = 0; levelLoadTime = 0f;
            fixedDeltaTime = Step;
        }
    }
}
