// Stand-in for the Unity engine (UnityEngine): RenderSettings (ambient light, fog, skybox) and FogMode, kept as plain values.
namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3,
    }

    public sealed class RenderSettings : Object
    {
        private RenderSettings()
        {
        }

        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        public static bool fog { get; set; }

        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);

        public static float fogDensity { get; set; } = 0.01f;

        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;

        public static Material skybox { get; set; }
    }
}
