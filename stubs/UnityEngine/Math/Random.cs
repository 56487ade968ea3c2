// Stand-in for UnityEngine (the Unity engine, not available here): UnityEngine.Random, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Generator = new System.Random();

        // In [0, 1], both ends included.
        public static float value => (float)(s_Generator.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Max excluded; with min > max the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return s_Generator.Next(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return (int)s_Generator.NextInt64((long)maxExclusive + 1, (long)minInclusive + 1);
            }
            return minInclusive;
        }
    }
}
