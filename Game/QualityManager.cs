using System;
using UnityEngine;

/// <summary>
/// The graphics quality level, kept in the preferences. Without a choice of the player the
/// benchmark's result is used, without that the Inspector's default.
/// </summary>
[Serializable]
public class QualityManager
{
    /// <summary>
    /// Lower values are higher quality.
    /// </summary>
    public enum QualityLevel
    {
        VeryHigh,
        High,
        StandardQ,
        Medium,
        Low
    }

    public event EventHandler QualityLevelChanged;

    public QualityLevel DefaultQualityLevel = QualityLevel.High;

    private QualityLevel currentQualityLevel;

    public QualityLevel CurrentQualityLevel
    {
        get { return currentQualityLevel; }
        set
        {
            currentQualityLevel = value;
            PreferencesWrapper.savePropery("QualityLevel", (int)value);
            var handler = QualityLevelChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public void Init()
    {
        QualityLevel? benchmarked = LoadBenchmarkedQuality();
        currentQualityLevel = (QualityLevel)PreferencesWrapper.loadIntPropery("QualityLevel", (int)(benchmarked ?? DefaultQualityLevel));
    }

    /// <summary>
    /// The level that the benchmark saved, null before the first benchmark.
    /// </summary>
    public static QualityLevel? LoadBenchmarkedQuality()
    {
        int saved = PreferencesWrapper.loadIntPropery("BenckmarkedQualityKey", -1);
        return saved < 0 ? (QualityLevel?)null : (QualityLevel)saved;
    }

    /// <summary>
    /// One level up; VeryHigh stays.
    /// </summary>
    public void IncreaseQuality()
    {
        if (currentQualityLevel > QualityLevel.VeryHigh)
            CurrentQualityLevel = currentQualityLevel - 1;
    }

    /// <summary>
    /// One level down; Low stays.
    /// </summary>
    public void DecreaseQuality()
    {
        if (currentQualityLevel < QualityLevel.Low)
            CurrentQualityLevel = currentQualityLevel + 1;
    }

    /// <summary>
    /// Applies the level to a new object and its children: like the camera's glow, their lens
    /// flares show only at StandardQ or above.
    /// </summary>
    public void SetQualityOfHierarchy(GameObject root)
    {
        foreach (LensFlare flare in root.GetComponentsInChildren<LensFlare>(true))
            flare.enabled = currentQualityLevel <= QualityLevel.StandardQ;
    }
}
