// Stand-in for the Unity engine (UnityEngine.Random): seedable random numbers (int Range max-exclusive, float Range max-inclusive).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        /// <summary>
        /// A seed yields System.Random's sequence, not Unity's numbers for that seed.
        /// </summary>
        public static void InitState(int seed) => s_Rng = new System.Random(seed);

        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive) return minInclusive;
            if (maxExclusive < minInclusive) return maxExclusive + 1 + s_Rng.Next(minInclusive - maxExclusive);
            return s_Rng.Next(minInclusive, maxExclusive);
        }
    }
}
