namespace Utils
{
    /// <summary>
    /// Fixed game values.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Coins given once for liking the game's Facebook page.
        /// </summary>
        public const int FBLikeRewardAmount = 100;
    }
}
