// Stand-in for the Unity engine (UnityEngine math types): Mathf and Random.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        // Rounds halves to even, as Unity does.
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        // Checks min first, then max, as Unity does (matters when min > max).
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static float Clamp01(float value)
        {
            return value < 0f ? 0f : (value > 1f ? 1f : value);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }

    // One shared generator (xorshift128), seeded from the clock until InitState is called.
    public static class Random
    {
        private static readonly object gate = new object();
        private static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int seed)
        {
            lock (gate)
            {
                s0 = (uint)seed;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            lock (gate)
            {
                uint t = s0 ^ (s0 << 11);
                s0 = s1;
                s1 = s2;
                s2 = s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                return s3;
            }
        }

        // A float in [0, 1], both ends included.
        private static float NextFloat()
        {
            return (Next() & 0x7FFFFFu) / 8388607f;
        }

        // min is included, max is excluded; returns min when they are equal.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + (long)(Next() % (ulong)((long)max - min)));
            }
            if (min > max)
            {
                return (int)(min - (long)(Next() % (ulong)((long)min - max)));
            }
            return min;
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * NextFloat();
        }

        // A point picked uniformly inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(NextFloat() * 2f - 1f, NextFloat() * 2f - 1f, NextFloat() * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
