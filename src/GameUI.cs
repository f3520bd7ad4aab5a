using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The in-game UI: the tutorial overlay, the pause panel and the end of the match.
/// </summary>
public class GameUI : MonoBehaviour
{
    [SerializeField]
    private GameObject _tutorial;

    [SerializeField]
    private GameObject _pausePanel;

    /// <summary>
    /// Shows the tutorial when it is hidden, hides it when shown.
    /// </summary>
    public void OnTutorialButtonClick()
    {
        _tutorial.SetActive(!_tutorial.activeSelf);
    }

    /// <summary>
    /// Stops game time and shows the pause panel.
    /// </summary>
    public void OnClickPause()
    {
        Time.timeScale = 0f;
        _pausePanel.SetActive(true);
    }

    /// <summary>
    /// Hides the pause panel and lets game time run again.
    /// </summary>
    public void OnClickResume()
    {
        _pausePanel.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Logs the start of a mission match.
    /// </summary>
    private void Start()
    {
        if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            AnalyticsManager.Instance.LogMissionEvent(AnalyticsManager.MissionEvent.Started, GameManager.Instance.missionThatWasPlayed);
        }
    }

    /// <summary>
    /// Ends the match with its result, saves and goes back to the main scene. A won mission is
    /// marked Played, so its tree finishes the node; a lost one stays to be played again. A King
    /// of the Hill match keeps its score when it beats the saved one. Winning the first match of
    /// the first-time flow moves phase 2 on.
    /// </summary>
    public void EndMatch(bool won, int score)
    {
        GameManager gman = GameManager.Instance;
        Dictionary<string, string> result = new Dictionary<string, string>() { { "result", won ? "Won" : "Lost" } };
        if (gman.matchSettings.gameMode == Utils.GameMode.FootballMission)
        {
            int missionId = gman.missionThatWasPlayed;
            AnalyticsManager.Instance.LogMissionEvent(won ? AnalyticsManager.MissionEvent.Won : AnalyticsManager.MissionEvent.Lost, missionId);
            result.Add("missionID", missionId.ToString());
            AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.MissionResult, result);
            if (won)
            {
                gman.PlayerData.MissionStates[missionId] = new Serializer.MissionDataObject(Serializer.MissionDataObject.MissionStateEnum.Played);
                if (gman.PlayerData.gamePhase == 2)
                {
                    gman.PlayerData.gamePhase++;
                    AnalyticsManager.Instance.LogFirstTimeFlow(gman.PlayerData.gamePhase);
                }
            }
        }
        else if (gman.matchSettings.gameMode == Utils.GameMode.FootballKoth)
        {
            DailyKothChallenge koth = gman.kothChallengeManager.GetKothChallenge();
            int best = gman.PlayerData.currentKothScore;
            if (best < 0 || (koth.scoreIsTime ? score < best : score > best))
            {
                gman.PlayerData.currentKothScore = score;
            }
            AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.KothResult,
                new Dictionary<string, string>() { { "kothID", koth.id.ToString() }, { "score", score.ToString() } });
        }
        else
        {
            AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.GameResult, result);
        }
        gman.SaveGameNow();
        SceneManager.LoadScene("Main");
    }
}
