using System;

/// <summary>
/// One rule a mission sets for its match: a type and the values it applies.
/// </summary>
[Serializable]
public class SportsMissionSetting
{
    public SportsMissionSettingType SettingType;

    /// <summary>
    /// Car ids, level ids or seconds, as SettingType says.
    /// </summary>
    public int[] Values = new int[0];

    /// <summary>
    /// What this setting fixes.
    /// </summary>
    public SportsMissionSettingType GetMissionSettingType
    {
        get { return SettingType; }
    }

    /// <summary>
    /// One of the values, picked at random; fallback when there are none.
    /// </summary>
    public int PickValue(int fallback)
    {
        if (Values == null || Values.Length == 0)
        {
            return fallback;
        }
        return Values[UnityEngine.Random.Range(0, Values.Length)];
    }
}
