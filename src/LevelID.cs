/// <summary>
/// The arenas. The value is the level's id in the player data and match settings.
/// </summary>
public enum LevelID
{
    stadium = 301,
    ice_rink = 302,
    desert = 303,
    beach = 307,
    rooftop = 313,
    haunted_beach = 322,
    haunted_stadium = 323,
    haunted_rooftop = 324
}
