using System;
using System.Collections;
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

    [Header("Animation")]
    [SerializeField]
    private float popScale = 1.25f;
    [SerializeField]
    private float animationTime = 0.3f;

    private List<SportsNode> previousNodes = new List<SportsNode>();
    private Vector3 restPosition;
    private bool shaking;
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
    /// Shows the node unlocked, with a short pop.
    /// </summary>
    public void NowUnlocked()
    {
        ShowState();
        Pop();
    }

    /// <summary>
    /// Shows the state the node has reached when the edge leading to it arrives (Unlockable for a
    /// mission, claimable for a reward), with a short pop.
    /// </summary>
    public void NowUnlockable()
    {
        ShowState();
        Pop();
    }

    /// <summary>
    /// Shows the node done, with a short pop, then calls onFinished.
    /// </summary>
    public void NowFinished(Action onFinished = null)
    {
        ShowState();
        Pop();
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
    /// Tells the player this node cannot be chosen now: the node shakes.
    /// </summary>
    public void SelectNotAllowed()
    {
        Debug.Log("Node " + nodeID + " cannot be selected now");
        if (isActiveAndEnabled && !shaking)
        {
            StartCoroutine(Shake());
        }
    }
    #endregion

    #region Private
    void Awake()
    {
        ShowState();
    }

    void OnDisable()
    {
        transform.localScale = Vector3.one;
        if (shaking)
        {
            transform.localPosition = restPosition;
            shaking = false;
        }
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

    void Pop()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(PopRoutine());
        }
    }

    IEnumerator PopRoutine()
    {
        for (float t = 0; t < animationTime; t += Time.deltaTime)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(popScale, 1f, t / animationTime);
            yield return null;
        }
        transform.localScale = Vector3.one;
    }

    IEnumerator Shake()
    {
        shaking = true;
        restPosition = transform.localPosition;
        float side = 1f;
        for (float t = 0; t < animationTime; t += Time.deltaTime)
        {
            // Swings left and right each frame, fading out.
            transform.localPosition = restPosition + new Vector3(side * 8f * (1f - t / animationTime), 0, 0);
            side = -side;
            yield return null;
        }
        transform.localPosition = restPosition;
        shaking = false;
    }
    #endregion
}
