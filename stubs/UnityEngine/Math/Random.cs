// Stand-in for the engine's math type UnityEngine.Random: a random source over System.Random, seeded with 0.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The engine's global random numbers, backed by System.Random. Starts from seed 0 so runs repeat.
    /// </summary>
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        /// <summary>EngineHost.Reset: back to seed 0, so each run from a reset repeats.</summary>
        internal static void Reset()
        {
            generator = new System.Random(0);
        }

        /// <summary>A float in [0, 1].</summary>
        public static float value => (float)generator.NextDouble();

        /// <summary>A float between min and max, both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min (inclusive) to max (exclusive); min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return min + generator.Next(max - min);
            }
            if (max < min)
            {
                // Reversed bounds: (max, min], as the engine gives.
                return min - generator.Next(min - max);
            }
            return min;
        }
    }
}
