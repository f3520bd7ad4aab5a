/// <summary>
/// What a mission setting fixes for the match it starts.
/// </summary>
public enum SportsMissionSettingType
{
    /// <summary>
    /// The cars player 1 drives, one picked at random.
    /// </summary>
    CarsForP1,
    /// <summary>
    /// The cars player 2 drives, one picked at random.
    /// </summary>
    CarsForP2,
    /// <summary>
    /// The arenas (LevelID values), one picked at random.
    /// </summary>
    Level,
    /// <summary>
    /// The match time in seconds (first value).
    /// </summary>
    Timer
}
