// Stand-in for UnityEngine.Random (Unity engine): seeded, so runs are repeatable.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random(0);
        private static int _seed;

        public static int seed
        {
            get { return _seed; }
            set { _seed = value; _random = new System.Random(value); }
        }

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

        /// <summary>An int from min up to max, max excluded (min when they are equal).</summary>
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

        public static float value { get { return (float)_random.NextDouble(); } }
    }
}
