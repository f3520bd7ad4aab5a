using System;

/// <summary>
/// A condition a mission popup can list before a mission may be played.
/// </summary>
[Serializable]
public class SportsNodeRequirement
{
}
