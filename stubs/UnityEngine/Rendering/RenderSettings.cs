// Stand-in for the Unity engine (UnityEngine): RenderSettings (ambient light, fog, skybox) and FogMode, kept as plain values.
namespace UnityEngine
{
    /// <summary>Linear is the unset value, so a game that sets Exponential can be seen to.</summary>
    public enum FogMode
    {
        Linear,
        Exponential,
    }

    public sealed class RenderSettings : Object
    {
        private RenderSettings()
        {
        }

        public static Color ambientLight { get; set; }

        public static bool fog { get; set; }

        public static Color fogColor { get; set; }

        public static float fogDensity { get; set; }

        public static FogMode fogMode { get; set; }

        public static Material skybox { get; set; }
    }
}
