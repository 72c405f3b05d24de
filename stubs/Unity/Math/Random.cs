// Stand-in for UnityEngine.Random: a xorshift128 generator (seeded from the clock at start,
// or by InitState), deterministic on every platform. Not Unity's exact sequence. Only the
// members the scripts use.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random() { InitState((int)(DateTime.Now.Ticks ^ Environment.TickCount)); }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1, both ends included.
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        // min..max, both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // min..max-1; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return (int)(min + (long)(Next() % (ulong)((long)max - min)));
        }
    }
}
