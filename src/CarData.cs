using System;

/// <summary>
/// One car of the catalogue.
/// </summary>
[Serializable]
public class CarData
{
    /// <summary>
    /// The CarID value.
    /// </summary>
    public int id;
    public string localizationKey;
    public Utils.UnlockedBy unlockedBy;
}
