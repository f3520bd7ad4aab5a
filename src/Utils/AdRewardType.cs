namespace Utils
{
    /// <summary>
    /// What a rewarded ad pays out.
    /// </summary>
    public enum AdRewardType
    {
        UseCowBall
    }
}
