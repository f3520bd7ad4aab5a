using System;

/// <summary>
/// What is known about the version of the game in the store.
/// </summary>
[Serializable]
public class StoreInfo
{
    /// <summary>
    /// True when the store holds a newer version than this one; the main menu then offers the
    /// update once and clears it.
    /// </summary>
    public bool updateAvailable;
    public string currentStoreVersion;
}
