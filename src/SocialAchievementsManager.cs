using UnityEngine;

/// <summary>
/// Prepares the achievements service (the platform's default Social service).
/// </summary>
public class SocialAchievementsManager
{
    /// <summary>
    /// True once Initialize has run.
    /// </summary>
    public bool Initialized { get; private set; }

    /// <summary>
    /// Prepares the service once; later calls do nothing.
    /// </summary>
    public void Initialize()
    {
        if (Initialized)
        {
            return;
        }
        Initialized = true;
        Debug.Log("Achievements: using the platform's default social service.");
    }
}
