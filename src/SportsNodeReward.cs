using System;

/// <summary>
/// What a reward node of the progression tree pays when it is claimed.
/// </summary>
[Serializable]
public class SportsNodeReward
{
    /// <summary>
    /// The currency a reward pays in.
    /// </summary>
    public enum RewardType
    {
        Coins,
        Tickets,
        UpgradePoints
    }

    public RewardType RType;
    public int Amount;
}
