// Stand-in for UnityEngine.Random (Unity engine): the engine's global random source, backed by
// one shared System.Random that InitState can reseed for repeatable runs.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>Reseeds the shared generator so the following draws repeat.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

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

        /// <summary>A float from 0 to 1.</summary>
        public static float value
        {
            get { return (float)generator.NextDouble(); }
        }

        /// <summary>A point spread evenly over the disc of radius 1 around the origin.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2.0 * System.Math.PI;
                double radius = System.Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
            }
        }
    }
}
