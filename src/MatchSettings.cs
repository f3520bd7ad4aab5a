using System;

/// <summary>
/// How the next match in the Game scene is played: who drives which car, where and how long.
/// </summary>
[Serializable]
public class MatchSettings
{
    public int p1Car = 0;
    public int p2Car = 0;
    public bool p1AIOn = false;
    public bool p2AIOn = true;
    /// <summary>
    /// Helmet id of player 1, -1 for none.
    /// </summary>
    public int p1Helmet = -1;
    /// <summary>
    /// Helmet id of player 2, -1 for none.
    /// </summary>
    public int p2Helmet = -1;
    /// <summary>
    /// Match time in seconds.
    /// </summary>
    public int timer = 30;
    public Utils.GameMode gameMode;
    /// <summary>
    /// LevelID of the arena.
    /// </summary>
    public int level;
    public float ballScale = 1f;
    public float p1Scale = 1f;
    public float p2Scale = 1f;
}
