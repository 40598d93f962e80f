// Stand-in for CameraFade (a full-screen colour overlay that fades the view out and in): no screen here,
// so a fade asked for draws nothing.
using UnityEngine;

public static class CameraFade
{
    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay)
    {
    }
}
