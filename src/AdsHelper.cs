using UnityEngine;

/// <summary>
/// Shows rewarded ads: the plain stand-in for the ad service. No ad service is linked, so no ad
/// is ever available.
/// </summary>
public class AdsHelper : SingletonBase<AdsHelper>
{
    /// <summary>
    /// Asks for a rewarded ad at a placement; reports that none is available.
    /// </summary>
    public void ShowRewardedAd(Utils.AdRewardType rewardType, string placement)
    {
        Debug.Log("AdsHelper: no rewarded ad available for " + rewardType + " at " + placement);
    }
}
