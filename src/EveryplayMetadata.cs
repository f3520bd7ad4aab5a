/// <summary>
/// What a recorded video shows: a mission, or (missionID -1) a versus match on a level.
/// </summary>
public class EveryplayMetadata
{
    /// <summary>
    /// The mission recorded, or -1 for a versus match.
    /// </summary>
    public int missionID = -1;

    /// <summary>
    /// The level of a versus match.
    /// </summary>
    public int levelId;
}
