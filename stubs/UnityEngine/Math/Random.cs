// Stand-in for the Unity engine (UnityEngine): Random, the global seedable generator (xorshift128).
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>The whole generator state; read it, reseed, and write it back to resume the sequence.</summary>
        [Serializable]
        public struct State
        {
            [SerializeField] private uint s0;
            [SerializeField] private uint s1;
            [SerializeField] private uint s2;
            [SerializeField] private uint s3;

            internal State(uint s0, uint s1, uint s2, uint s3)
            {
                this.s0 = s0;
                this.s1 = s1;
                this.s2 = s2;
                this.s3 = s3;
            }

            internal static State FromSeed(int seed)
            {
                // Four words spread from the seed by odd multipliers; when a is 0 the second word is 3,
                // so the state is never all zero.
                uint a = (uint)seed * 2654435769u + 1u;
                return new State(a, a * 2246822519u + 3u, a * 3266489917u + 5u, a * 668265263u + 7u);
            }

            internal uint Next()
            {
                uint t = s0 ^ (s0 << 11);
                s0 = s1;
                s1 = s2;
                s2 = s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                return s3;
            }
        }

        // Unseeded, the generator starts from the clock, as the engine does at start-up.
        private static State _state = State.FromSeed((int)DateTime.UtcNow.Ticks);

        public static State state
        {
            get { return _state; }
            set { _state = value; }
        }

        public static void InitState(int seed)
        {
            _state = State.FromSeed(seed);
        }

        /// <summary>A float in [0, 1], both ends included (the top 24 bits of the next word).</summary>
        public static float value
        {
            get { return (_state.Next() >> 8) / (float)0xFFFFFF; }
        }

        /// <summary>A float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>An int in [minInclusive, maxExclusive); min itself when both are equal; counts down when max is below min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            long span = (long)maxExclusive - minInclusive;
            if (span == 0)
            {
                return minInclusive;
            }
            uint r = _state.Next();
            if (span > 0)
            {
                return (int)(minInclusive + (long)(r % (ulong)span));
            }
            return (int)(minInclusive - (long)(r % (ulong)(-span)));
        }

        /// <summary>A point inside (or on) the circle of radius 1, uniformly spread.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = value * 2.0 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }

        /// <summary>A random opaque colour: hue, saturation and value each in [0, 1].</summary>
        public static Color ColorHSV()
        {
            float h = value;
            float s = value;
            float v = value;
            return HsvToRgb(h, s, v);
        }

        private static Color HsvToRgb(float h, float s, float v)
        {
            float sector = (h >= 1f ? 0f : h) * 6f;
            int i = (int)Math.Floor(sector);
            float f = sector - i;
            float p = v * (1f - s);
            float q = v * (1f - s * f);
            float t = v * (1f - s * (1f - f));
            switch (i)
            {
                case 0: return new Color(v, t, p, 1f);
                case 1: return new Color(q, v, p, 1f);
                case 2: return new Color(p, v, t, 1f);
                case 3: return new Color(p, q, v, 1f);
                case 4: return new Color(t, p, v, 1f);
                default: return new Color(v, p, q, 1f);
            }
        }
    }
}
