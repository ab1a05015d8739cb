/*
 * Random helpers that create a new System.Random for every call, seeded from the hash of a new
 * Guid, so no generator state carries between calls.
 */
using System;
using UnityEngine;
namespace ObmeRix
{
    public static class RandomEx
    {
        private static System.Random GetRandom()
        {
            return new System.Random(Guid.NewGuid().GetHashCode());
        }

        public static bool GetBoolValue()
        {
            return GetRandom().Next(0, 2) == 1;
        }

        public static float GetFloatValue()
        {
            return (float)GetRandom().NextDouble();
        }

        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }

            // System.Random.Next excludes max, so Range(1, 4) returns 1, 2 or 3.
            return GetRandom().Next(min, max);
        }

        public static float Range(float min, float max)
        {
            if (Mathf.Approximately(min, max))
            {
                return min;
            }

            // Scales a value in [0, 1) into the range. Example: for min 2 and max 6, a draw of
            // 0.25 gives 3.
            return GetFloatValue() * (max - min) + min;
        }
    }
}
