// Stand-in for the Unity engine (UnityEngine): Mathf, float maths helpers.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }

        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        /// <summary>Rounds to the nearest integer; halves go to the even one.</summary>
        public static float Round(float f) { return (float)Math.Round(f); }

        /// <summary>Rounds to the nearest integer; halves go to the even one.</summary>
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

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

        public static int Clamp(int value, int min, int max)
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
            return Clamp(value, 0f, 1f);
        }

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }
}
