namespace Serializer
{
    /// <summary>
    /// Saved state of one node of a mission tree.
    /// </summary>
    public class TreeNodeDataObject
    {
        /// <summary>
        /// Progress of a node, in the order a node advances.
        /// </summary>
        public enum NodeStateEnum
        {
            Inactive,
            Locked,
            Unlockable,
            Unlocked,
            Done
        }

        /// <summary>
        /// What a node stands for: a mission to play or a reward to claim.
        /// </summary>
        public enum NodeType
        {
            MissionNode,
            RewardNode
        }

        public int Id;
        public NodeType NType;
        public NodeStateEnum NState;
        /// <summary>
        /// Id of the mission or reward the node stands for.
        /// </summary>
        public int DataId;

        /// <summary>
        /// Empty node, for the save file reader.
        /// </summary>
        public TreeNodeDataObject()
        {
        }

        public TreeNodeDataObject(int id, NodeType nodeType, NodeStateEnum state, int dataId)
        {
            Id = id;
            NType = nodeType;
            NState = state;
            DataId = dataId;
        }
    }
}
