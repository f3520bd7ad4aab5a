namespace Serializer
{
    /// <summary>
    /// Saved state of one mission tree reward.
    /// </summary>
    public class RewardDataObject
    {
        /// <summary>
        /// Whether the reward has been claimed.
        /// </summary>
        public enum RewardStateEnum
        {
            Unclaimed,
            Claimed
        }

        public RewardStateEnum RewardState;

        /// <summary>
        /// Unclaimed reward, for the save file reader.
        /// </summary>
        public RewardDataObject()
        {
        }

        public RewardDataObject(RewardStateEnum state)
        {
            RewardState = state;
        }
    }
}
