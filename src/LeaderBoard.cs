/// <summary>
/// The King of the Hill leaderboard. No score service is reachable, so it holds the player's own
/// best score from the saved data.
/// </summary>
public class LeaderBoard
{
    private float _highScore = -1;

    /// <summary>
    /// The best loaded score, or -1 when none is loaded.
    /// </summary>
    public float GetHighScore()
    {
        return _highScore;
    }

    /// <summary>
    /// Loads the best score: the player's saved King of the Hill score.
    /// </summary>
    public void LoadScoresFromLeaderboard()
    {
        int score = GameManager.Instance.PlayerData.currentKothScore;
        _highScore = score < 0 ? -1 : score;
    }
}
