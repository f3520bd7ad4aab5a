using System;

/// <summary>
/// One level of the catalogue.
/// </summary>
[Serializable]
public class Arena
{
    /// <summary>
    /// The LevelID value.
    /// </summary>
    public int id;
    public string nameKey;
    public Utils.UnlockedBy unlockedBy;
}
