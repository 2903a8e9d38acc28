// Stand-in for the Unity engine: Random.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The engine's shared random generator (xorshift128), seedable with InitState. Unseeded, it
    /// starts from the clock.
    /// </summary>
    public static class Random
    {
        private static uint _s0;
        private static uint _s1;
        private static uint _s2;
        private static uint _s3;

        static Random()
        {
            InitState(Environment.TickCount ^ (int)DateTime.UtcNow.Ticks);
        }

        /// <summary>Restarts the sequence from the seed; the same seed gives the same numbers.</summary>
        public static void InitState(int seed)
        {
            // Spread the seed over the four state words (the Mersenne Twister's seeding recurrence).
            _s0 = (uint)seed;
            _s1 = 1812433253u * (_s0 ^ (_s0 >> 30)) + 1u;
            _s2 = 1812433253u * (_s1 ^ (_s1 >> 30)) + 2u;
            _s3 = 1812433253u * (_s2 ^ (_s2 >> 30)) + 3u;
            if ((_s0 | _s1 | _s2 | _s3) == 0u)
            {
                _s3 = 1u;
            }
        }

        private static uint NextUInt()
        {
            uint t = _s0 ^ (_s0 << 11);
            _s0 = _s1;
            _s1 = _s2;
            _s2 = _s3;
            _s3 = _s3 ^ (_s3 >> 19) ^ t ^ (t >> 8);
            return _s3;
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value
        {
            get { return (float)((NextUInt() & 0x7FFFFFu) / (double)0x7FFFFFu); }
        }

        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min up to max, max excluded (min when they are equal; if max is below min, from max+1 up to min).</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (max > min)
            {
                return min + (int)(NextUInt() % (uint)(max - min));
            }
            return min - (int)(NextUInt() % (uint)(min - max));
        }
    }
}
