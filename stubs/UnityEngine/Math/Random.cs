// Stand-in for UnityEngine.Random (Unity engine): the engine's global random source, backed by
// one shared System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>A float between min and max.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        /// <summary>
        /// An int from min up to but not including max. Equal bounds give min; with max below min
        /// the result is above max and at most min.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return generator.Next(min, max);
            }
            return (int)(min - generator.NextInt64(0L, (long)min - max));
        }
    }
}
