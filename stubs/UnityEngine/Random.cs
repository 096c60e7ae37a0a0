// Stand-in for the Unity engine's Random: seeded pseudo-random numbers (int Range excludes max, float Range includes it).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
        }

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
