// Stand-in for CameraFade (a full-screen colour overlay that fades the view out and in): records the
// last fade asked for and computes the overlay's alpha over real time.
using UnityEngine;

public static class CameraFade
{
    private static float s_fromAlpha;
    private static float s_startTime;

    public static Color ScreenOverlayColor { get; private set; }
    /// <summary>True: the view fades in (the overlay goes away); false: the view fades out to the colour.</summary>
    public static bool IsFadeIn { get; private set; } = true;
    public static float FadeDuration { get; private set; }
    public static float FadeDelay { get; private set; }
    public static int FadeCount { get; private set; }

    /// <summary>Alpha of the overlay now (0 = view visible, 1 = covered by the colour).</summary>
    public static float CurrentAlpha
    {
        get
        {
            float target = IsFadeIn ? 0f : 1f;
            float elapsed = Time.unscaledTime - s_startTime - FadeDelay;
            if (FadeCount == 0 || elapsed < 0f)
            {
                return s_fromAlpha;
            }
            if (FadeDuration <= 0f || elapsed >= FadeDuration)
            {
                return target;
            }
            return Mathf.Lerp(s_fromAlpha, target, elapsed / FadeDuration);
        }
    }

    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay)
    {
        s_fromAlpha = CurrentAlpha;
        s_startTime = Time.unscaledTime;
        ScreenOverlayColor = newScreenOverlayColor;
        IsFadeIn = isFadeIn;
        FadeDuration = fadeDuration;
        FadeDelay = fadeDelay;
        FadeCount++;
    }
}
