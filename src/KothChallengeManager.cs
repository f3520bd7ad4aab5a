using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The King of the Hill challenges; one a day, taken in turn from the list.
/// </summary>
[Serializable]
public class KothChallengeManager
{
    public List<DailyKothChallenge> challenges = new List<DailyKothChallenge>();

    /// <summary>
    /// Today's challenge, or null when the list is empty.
    /// </summary>
    public DailyKothChallenge GetKothChallenge()
    {
        if (challenges.Count == 0)
        {
            Debug.LogWarning("No King of the Hill challenge is set up.");
            return null;
        }
        int day = (int)(GameManager.Instance.GetServerOrDeviceTime().Date - DateTime.MinValue).TotalDays;
        return challenges[day % challenges.Count];
    }

    /// <summary>
    /// Copies today's challenge's match parameters into GameManager.matchSettings.
    /// </summary>
    public void SetupKothParameters()
    {
        DailyKothChallenge koth = GetKothChallenge();
        if (koth == null)
        {
            return;
        }
        MatchSettings settings = GameManager.Instance.matchSettings;
        settings.timer = koth.timer;
        settings.ballScale = koth.ballScale;
        settings.p1Scale = koth.p1Scale;
        settings.p2Scale = koth.p2Scale;
    }

    /// <summary>
    /// The player's score in today's challenge as shown: metres or seconds with two decimals,
    /// else the plain number; "-" when there is no score.
    /// </summary>
    public string CurrentKothScoreToText()
    {
        int score = GameManager.Instance.PlayerData.currentKothScore;
        DailyKothChallenge koth = GetKothChallenge();
        if (score < 0 || koth == null)
        {
            return "-";
        }
        if (koth.scoreIsLength)
        {
            return (score / 100f).ToString("n2") + " m";
        }
        if (koth.scoreIsTime)
        {
            return (score / 100f).ToString("n2") + " s";
        }
        return score.ToString();
    }
}
