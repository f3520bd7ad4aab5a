namespace Utils
{
    /// <summary>
    /// The rules a match is played with.
    /// </summary>
    public enum GameMode
    {
        Versus,
        FootballKoth,
        FootballMission
    }
}
