// Stand-in for the Unity engine (UnityEngine): Gradient with its colour and alpha keys, evaluated by linear blending.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        // A new gradient runs from opaque white to opaque white, as in the editor.
        public GradientColorKey[] colorKeys = new GradientColorKey[]
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f),
        };

        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[]
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f),
        };

        /// <summary>
        /// Colour at time t (clamped to [0, 1]): before the first key its value, after the last key its
        /// value, in between the two neighbouring keys blended linearly. RGB comes from the colour keys,
        /// alpha from the alpha keys. No keys: white / alpha 1.
        /// </summary>
        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color result = Color.white;

            if (colorKeys != null && colorKeys.Length > 0)
            {
                // Stable by time, so keys at equal times keep their order.
                GradientColorKey[] sorted = SortByTime(colorKeys, k => k.time);
                Color c = EvaluateKeys(sorted, time, k => k.time, k => k.color,
                    (a, b, t) => Color.Lerp(a, b, t));
                result.r = c.r;
                result.g = c.g;
                result.b = c.b;
            }

            if (alphaKeys != null && alphaKeys.Length > 0)
            {
                GradientAlphaKey[] sorted = SortByTime(alphaKeys, k => k.time);
                result.a = EvaluateKeys(sorted, time, k => k.time, k => k.alpha,
                    (a, b, t) => Mathf.Lerp(a, b, t));
            }

            return result;
        }

        private static TKey[] SortByTime<TKey>(TKey[] keys, Func<TKey, float> timeOf)
        {
            int[] order = new int[keys.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            Array.Sort(order, (i, j) =>
            {
                int byTime = timeOf(keys[i]).CompareTo(timeOf(keys[j]));
                return byTime != 0 ? byTime : i.CompareTo(j);
            });
            TKey[] sorted = new TKey[keys.Length];
            for (int i = 0; i < order.Length; i++)
            {
                sorted[i] = keys[order[i]];
            }
            return sorted;
        }

        private static TValue EvaluateKeys<TKey, TValue>(TKey[] keys, float time, Func<TKey, float> timeOf,
            Func<TKey, TValue> valueOf, Func<TValue, TValue, float, TValue> lerp)
        {
            if (time <= timeOf(keys[0]))
            {
                return valueOf(keys[0]);
            }
            for (int i = 1; i < keys.Length; i++)
            {
                float t1 = timeOf(keys[i]);
                if (time <= t1)
                {
                    float t0 = timeOf(keys[i - 1]);
                    float span = t1 - t0;
                    float t = span > 0f ? (time - t0) / span : 1f;
                    return lerp(valueOf(keys[i - 1]), valueOf(keys[i]), t);
                }
            }
            return valueOf(keys[keys.Length - 1]);
        }
    }
}
