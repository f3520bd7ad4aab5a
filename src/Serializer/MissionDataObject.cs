namespace Serializer
{
    /// <summary>
    /// Saved state of one mission.
    /// </summary>
    public class MissionDataObject
    {
        /// <summary>
        /// Whether the mission has been played.
        /// </summary>
        public enum MissionStateEnum
        {
            Unplayed,
            Played
        }

        public MissionStateEnum MissionState;

        /// <summary>
        /// Unplayed mission, for the save file reader.
        /// </summary>
        public MissionDataObject()
        {
        }

        public MissionDataObject(MissionStateEnum state)
        {
            MissionState = state;
        }
    }
}
