using UnityEngine;

/// <summary>
/// The screen adaptation of the UI: the scale the UI is fitted with, and the safe-area insets.
/// </summary>
public static class UIAdpat
{
    public static float AdpTargetScale = 1f;

    public static bool IsCanAdpScale;

    public static Vector2 offsetMin;

    public static Vector2 offsetMax;
}
