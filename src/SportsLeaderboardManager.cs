using UnityEngine;

/// <summary>
/// Shows the King of the Hill leaderboard. No score service is reachable, so it shows the local
/// leaderboard of GameManager in the log.
/// </summary>
public class SportsLeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// Loads the leaderboard and shows the top score beside the player's own.
    /// </summary>
    public void ShowLeaderboard()
    {
        GameManager gman = GameManager.Instance;
        gman.GetLeaderBoard.LoadScoresFromLeaderboard();
        float topScore = gman.GetLeaderBoard.GetHighScore();
        int ownScore = gman.PlayerData.currentKothScore;

        Debug.Log("Leaderboard: top score " + (topScore < 0 ? "-" : topScore.ToString())
            + ", your score " + (ownScore < 0 ? "-" : ownScore.ToString()));
    }
}
