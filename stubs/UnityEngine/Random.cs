// Stands in for UnityEngine.Random: a shared System.Random behind a lock.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly object gate = new object();
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            lock (gate)
                random = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get
            {
                lock (gate)
                    return random.Next(16777217) / 16777216f;
            }
        }

        // min inclusive, max exclusive; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            lock (gate)
                return random.Next(min, max);
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
