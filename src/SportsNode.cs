using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NodeStateEnum = Serializer.TreeNodeDataObject.NodeStateEnum;

/// <summary>
/// One node of a progression tree, a Button that stands for a mission or a reward. Status is the
/// state the node shows; the saved state lives in the player data and SportsTree keeps the two in
/// step.
/// </summary>
[RequireComponent(typeof(Button))]
public class SportsNode : MonoBehaviour
{
    #region Variables
    [Header("Data")]
    [SerializeField]
    private int nodeID;
    [SerializeField]
    private int dataId;
    [SerializeField]
    private int nodeCost = 2;
    [SerializeField]
    private Serializer.TreeNodeDataObject.NodeType nType;
    [SerializeField]
    private NodeStateEnum status = NodeStateEnum.Locked;
    [SerializeField]
    private List<SportsNode> nextNodes = new List<SportsNode>();
    [SerializeField]
    private List<SportsNodeReward> rewards = new List<SportsNodeReward>();

    [Header("State objects")]
    [SerializeField]
    private GameObject lockedState;
    [SerializeField]
    private GameObject unlockableState;
    [SerializeField]
    private GameObject unlockedState;
    [SerializeField]
    private GameObject doneState;
    [SerializeField]
    private GameObject highlight;

    private List<SportsNode> previousNodes = new List<SportsNode>();
    #endregion

    #region Properties
    public int NodeID { get { return nodeID; } }
    public int DataId { get { return dataId; } }

    /// <summary>
    /// Tickets it costs to unlock the node.
    /// </summary>
    public int NodeCost { get { return nodeCost; } }
    public Serializer.TreeNodeDataObject.NodeType NType { get { return nType; } }

    /// <summary>
    /// The state the node shows; setting it shows the new state at once.
    /// </summary>
    public NodeStateEnum Status
    {
        get { return status; }
        set
        {
            status = value;
            ShowState();
        }
    }

    /// <summary>
    /// The nodes this one leads to (set in the inspector).
    /// </summary>
    public List<SportsNode> NextNodes { get { return nextNodes; } }

    /// <summary>
    /// The nodes that lead here, filled by SportsTree.InitPrevNodes.
    /// </summary>
    public List<SportsNode> PreviousNodes { get { return previousNodes; } }
    public List<SportsNodeReward> Rewards { get { return rewards; } }
    #endregion

    #region Public
    /// <summary>
    /// Moves Status one step along Locked, Unlockable, Unlocked, Done. With show false the node
    /// keeps showing its old state until one of the Now methods shows the new one.
    /// </summary>
    public void Advance(bool show)
    {
        switch (status)
        {
            case NodeStateEnum.Locked:
                // A reward node is claimed, not unlocked: SportsTree saves its Unlockable as Unlocked.
                status = nType == Serializer.TreeNodeDataObject.NodeType.RewardNode ? NodeStateEnum.Unlocked : NodeStateEnum.Unlockable;
                break;
            case NodeStateEnum.Unlockable:
                status = NodeStateEnum.Unlocked;
                break;
            case NodeStateEnum.Unlocked:
                status = NodeStateEnum.Done;
                break;
        }
        if (show)
        {
            ShowState();
        }
    }

    /// <summary>
    /// Shows the node unlocked.
    /// </summary>
    public void NowUnlocked()
    {
        ShowState();
    }

    /// <summary>
    /// Shows the state the node has reached when the edge leading to it arrives (Unlockable for a
    /// mission, claimable for a reward).
    /// </summary>
    public void NowUnlockable()
    {
        ShowState();
    }

    /// <summary>
    /// Shows the node done, then calls onFinished.
    /// </summary>
    public void NowFinished(Action onFinished = null)
    {
        ShowState();
        if (onFinished != null)
        {
            onFinished();
        }
    }

    public void SetHighlight(bool on)
    {
        if (highlight != null)
        {
            highlight.SetActive(on);
        }
    }

    /// <summary>
    /// Tells the player this node cannot be chosen now.
    /// </summary>
    public void SelectNotAllowed()
    {
        Debug.Log("Node " + nodeID + " cannot be selected now");
    }
    #endregion

    #region Private
    void Awake()
    {
        ShowState();
    }

    void ShowState()
    {
        SetObject(lockedState, status == NodeStateEnum.Locked);
        SetObject(unlockableState, status == NodeStateEnum.Unlockable);
        SetObject(unlockedState, status == NodeStateEnum.Unlocked);
        SetObject(doneState, status == NodeStateEnum.Done);
    }

    static void SetObject(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }
    #endregion
}
