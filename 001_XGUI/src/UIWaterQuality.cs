/*
 * Maps the global quality level to a water reflection texture size. Start subscribes to
 * QualityManager.onChange and OnDestroy unsubscribes. Each change, or an explicit RefreshQuality
 * call, goes through SetQuality, which does nothing while water is unassigned.
 */
using UnityEngine;

public class UIWaterQuality : MonoBehaviour
{
    public int textureSize_h = 1024;
    public int textureSize_m = 512;
    public int textureSize_l = 256;
    public int textureSize_sl = 256;
    [HideInInspector]
    public UnityStandardAssets.Water.Water water;
    // Use this for initialization
    void Start()
    {
        QualityManager.onChange += OnQualityChange;
    }
    void OnQualityChange(QualityManager.QualityLevel last, QualityManager.QualityLevel cur)
    {
        // The handler ignores both arguments and reads QualityManager.currentLevel instead.
        SetQuality(QualityManager.currentLevel);
    }
    public void RefreshQuality()
    {
        SetQuality(QualityManager.currentLevel);
    }
    public void SetQuality(QualityManager.QualityLevel level)
    {
        if (!water)
            return;

        // Thresholds compare enum order, so any level at or above Shigh gets textureSize_h;
        // levels below Middle fall through to textureSize_sl.
        if (level >= QualityManager.QualityLevel.Shigh)
            water.textureSize = textureSize_h;
        else if (level >= QualityManager.QualityLevel.High)
            water.textureSize = textureSize_m;
        else if (level >= QualityManager.QualityLevel.Middle)
            water.textureSize = textureSize_l;
        else
            water.textureSize = textureSize_sl;

    }

    void OnDestroy()
    {
        QualityManager.onChange -= OnQualityChange;
    }
}
