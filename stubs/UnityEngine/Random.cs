// Stand-in for UnityEngine.Random (Unity engine): seeded, so runs are repeatable.
using System;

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

        public static Vector2 insideUnitCircle
        {
            get { var a = Range(0f, 2f * Mathf.PI); var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
