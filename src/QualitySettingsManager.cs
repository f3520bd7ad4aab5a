using UnityEngine;

/// <summary>
/// Chooses the graphics quality level from the device's screen.
/// </summary>
public class QualitySettingsManager : SingletonBase<QualitySettingsManager>
{
    private static readonly string[] LevelNames = { "Low", "Medium", "High" };

    /// <summary>
    /// 0 low, 1 medium, 2 high.
    /// </summary>
    public int QualityLevel { get; private set; } = 1;

    /// <summary>
    /// Sets the quality level from the screen's pixel count: full HD or more is high, 720p or more
    /// medium, less low.
    /// </summary>
    public void DetermineDevicePower()
    {
        int pixels = Screen.width * Screen.height;
        QualityLevel = pixels >= 1920 * 1080 ? 2 : pixels >= 1280 * 720 ? 1 : 0;
        Debug.Log("Quality level: " + LevelNames[QualityLevel] + " (" + Screen.width + "x" + Screen.height + ")");
    }
}
