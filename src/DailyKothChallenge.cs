using System;

/// <summary>
/// One King of the Hill challenge: where it is played, the match parameters, and the score each
/// star needs. Length and time scores are in hundredths.
/// </summary>
[Serializable]
public class DailyKothChallenge
{
    public int id;
    /// <summary>
    /// LevelIDs of the arenas; one is picked at random for each match.
    /// </summary>
    public int[] level = new int[0];
    public int star1;
    public int star2;
    public int star3;
    /// <summary>
    /// The score is a distance in hundredths of a metre; more is better.
    /// </summary>
    public bool scoreIsLength;
    /// <summary>
    /// The score is a time in hundredths of a second; less is better.
    /// </summary>
    public bool scoreIsTime;
    public string descriptionKey;
    public string[] descriptionReplaceStrings = new string[0];
    /// <summary>
    /// Match time in seconds.
    /// </summary>
    public int timer = 30;
    public float ballScale = 1f;
    public float p1Scale = 1f;
    public float p2Scale = 1f;

    /// <summary>
    /// Stars (0 to 3) the score earns: a time must be at most the star's score, any other score
    /// at least. A negative score means none yet and earns 0.
    /// </summary>
    public int getStars(int score)
    {
        if (score < 0)
        {
            return 0;
        }
        if (Reaches(score, star3)) return 3;
        if (Reaches(score, star2)) return 2;
        if (Reaches(score, star1)) return 1;
        return 0;
    }

    private bool Reaches(int score, int goal)
    {
        return scoreIsTime ? score <= goal : score >= goal;
    }
}
