/*
 * Shows a progression tree of mission and reward nodes inside a ScrollRect. It keeps each node's
 * on-screen Status in step with the saved node, mission and reward states in
 * GameManager.Instance.PlayerData. Show runs the tree in order: it sets node states, draws the
 * background and coloured edges with LineRenderer clones, wires the node buttons, pans to the last
 * selected node, and then animates any node whose mission has just been finished. Clicking a node
 * pans and zooms the tree by moving and scaling this object's own transform, opens a mission popup
 * and wires Play or Unlock handlers to it. Play records the mission and loads the "Game" scene,
 * and a later Show turns a Played mission into Done and makes the children whose parents are all
 * Done unlockable. Clicks, highlights and phase changes depend on the saved first-time-flow
 * gamePhase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Serializer;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using System;
using NodeStateEnum = Serializer.TreeNodeDataObject.NodeStateEnum;

/// <summary>
/// Holds the tree's UI state, such as the selected node, the pan generation counter and the zoom
/// target, so only one popup and one camera move are active at a time.
/// </summary>
public class SportsTree : MonoBehaviour
{
    // Delegates
    public delegate bool ButtonDelegate();
    /// <summary>
    /// Called by AnimateLine once a growing edge has reached its end node.
    /// </summary>
    public delegate void LineReachedNode();
    /// <summary>
    /// Only none and Direct are handled by the edge-drawing switches, so any other value draws no
    /// edges.
    /// </summary>
    private enum EdgeDrawStyle { none, Direct, Diagonal };

    [Header("Data Settings")]
    [SerializeField]
    private SpecialEventType eType;
    [SerializeField]
    private SportsType sType;
    [SerializeField]
    private SportsNode rootTemplate;
    [SerializeField]
    private SportsNode rewardNodeTemplate;
    [SerializeField]
    private SportsNode root;

    [Header("Draw Settings")]
    [SerializeField]
    private ScrollRect ScrollRect;
    [SerializeField]
    private LineRenderer EdgeRendererBackground;
    [SerializeField]
    private LineRenderer EdgeRendererColored;
    [SerializeField]
    private EdgeDrawStyle EdgeDrawMode = EdgeDrawStyle.Direct;
    [SerializeField]
    private Color MissionPopupColor = Color.white;
    [SerializeField]
    private AnimationCurve MissionPopupAppearCurve;

    [SerializeField]
    private GameObject WeldingSpotObject;
    [SerializeField]
    private Transform NodeZoomLocation;

    [SerializeField]
    private Sprite Header;

    [Header("Interaction")]
    [SerializeField]
    private GameObject MissionPopup;
    [SerializeField]
    private GameObject MissionTooltip;
    [SerializeField]
    private GameObject NextMissionButton;
    [SerializeField]
    private GameObject PlayButton;
    [SerializeField]
    private GameObject UnlockButton;
    [SerializeField]
    private Text UnlockCost;
    [SerializeField]
    private Button BackgroundButton;

    /// <summary>
    /// True while a CenterToTarget pan is still approaching. It is cleared once the pan fires its
    /// finished event or the latest pan snaps into place.
    /// </summary>
    bool movingToSomewhere = false;
    public bool MovingToSomewhere
    {
        get { return movingToSomewhere; }
    }
    private ProgressionBackground background;

    /// <summary>
    /// Number of edge animations from DrawEdgesForFinished still running. Each call overwrites it
    /// with that node's child count.
    /// </summary>
    int startedLineAnimations = 0;
    // Play Node Number
    int nodeThatWasFinished = -1;
    /// <summary>
    /// Pan generation counter. Each CenterToTarget takes the next id, and an older pan whose id no
    /// longer matches stops and reports AnimationCancelled.
    /// </summary>
    int coroutineNumber = 0;

    SportsNode SelectedNode = null;
    /// <summary>
    /// Last gamePhase that CheckFTF reacted to. It starts at -1 so the first poll always runs.
    /// </summary>
    int treeGamePhase = -1;

    // Zoom
    float ZoomTarget = 0;
    // Size

    float maxX;
    /// <summary>
    /// Together with maxX, the world-space bounding box filled in by CalculateSize and UpdateSizes.
    /// </summary>
    float minX;
    float maxY;
    float minY;

    public SportsType SType
    {
        get
        {
            return sType;
        }
    }

    public SpecialEventType EType
    {
        get
        {
            return eType;
        }
    }

    public SportsNode RewardNodeTemplate
    {
        get { return rewardNodeTemplate; }
    }

    public SportsNode RootTemplate
    {
        get { return rootTemplate; }
    }

    public SportsNode Root
    {
        get { return root; }
    }

    /// <summary>
    /// Holds the car-selection popup while it is open and is cleared on cancel or on a valid
    /// choice. The property lets outside code see or clear it.
    /// </summary>
    Popup carselectionpopup;
    public Popup Carselectionpopup {
        get { return carselectionpopup; }
        set { carselectionpopup = value; }
    }

    /// <summary>
    /// Closes any open selection at once, without the usual pan, and resets the scroll so the tree
    /// reopens at its bottom-centre.
    /// </summary>
    void OnDisable()
    {
        if (SelectedNode != null)
        {
            SetMissionPopupActive (false);
			BackgroundButton.enabled = false;
			SelectedNode.SetHighlight(false);
            ScrollRect.vertical = true;
            // The later ShowButtons(true) hides all three buttons, so the state left behind is no
            // node selected and no buttons shown.
            ShowButtons(false);
            SelectedNode = null;
            ShowButtons(true);
        }
        // ScrollRect normalized values: 0 is the bottom edge and 0.5 the horizontal centre.
        ScrollRect.verticalNormalizedPosition = 0;
        ScrollRect.horizontalNormalizedPosition = 0.5f;
    }

    /// <summary>
    /// Builds the tree view. Node states must be set before edges are drawn, because edge drawing
    /// reads the saved states and GameManager.finishedNode that InitializeNodes may have just
    /// written.
    /// </summary>
    public void Show(ProgressionBackground bg)
    {
        // Locked until the first pan's callback turns it back on.
        ScrollRect.vertical = false;

        // Setup Content Size using bounding box of the tree background
        ScrollRect.content = gameObject.GetComponent<RectTransform>();
        // Center Content at start (same as initial start pos)
        transform.localPosition = new Vector3 (0, 0, 0);
        ScrollRect.verticalNormalizedPosition = 0;

        background = bg;
        // The background is given the parent's ScrollRect, not the field, so it follows the same
        // scroll view this object sits in.
        background.InitProgressionBackground(transform.parent.GetComponent<ScrollRect>());

        // Setup Buttons for Nodes
        InitializeNodes(Root);

        // Draw Edges between nodes
        if (EdgeRendererBackground.transform.parent.childCount <= 1)
        {
            // Only drawn when the template is the sole child, so repeated Show calls do not stack
            // duplicate grey lines.
            DrawBackgroundEdges ();
        }

        // Save new unlock states
        GameManager.Instance.SaveGame();

        // Draw Edges between nodes
        GameManager.Instance.unlockableNodes.Clear();
        if (EdgeRendererColored.transform.parent.childCount <= 1)
        {
            DrawUnlockedEdges();
        }

		// Remove All Onlcick To Fix Ids
		SetupButtonsForNodes (Root);
        BackgroundButton.enabled = false;
        NextMissionButton.GetComponent<Button>().onClick.RemoveAllListeners();
        // Old listeners are removed first so repeated Show calls leave a single handler.
        NextMissionButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(delegate { OnNextMissionClicked(); }));

        // Center Node
        CenterSelf(GetLastSelectedNode(), delegate() {
            if (GameManager.Instance.finishedNode >= 0)
            {
                CheckForRecentlyFinishedNode(GameManager.Instance.finishedNode, Root);
            }
            ScrollRect.vertical = true;
            GameManager.Instance.finishedNode = -1;
            return false;
         });

        // Polls the first-time flow each frame until gamePhase reaches 6.
        StartCoroutine(CheckFTF());
        // First-time-flow pointer: phases below 3 point at the root, phase 5 at the first node
        // showing Unlockable (or the root if none), and phase 6 at the last selected node.
        // SetMissionPopupActive repeats this logic when the popup closes.
        if (GameManager.Instance.PlayerData.gamePhase < 3)
        {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            FirstTimeFlowHighlighter.Instance.Highlight(root.gameObject, new Vector2(-1f, 0), 10);
        }
        else if (GameManager.Instance.PlayerData.gamePhase == 5)
        {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            SportsNode unlockNode = GetFirstUnlockable(root);
            if (unlockNode != null)
                FirstTimeFlowHighlighter.Instance.Highlight(unlockNode.gameObject, new Vector2(-1f, 0), 10);
            else
                FirstTimeFlowHighlighter.Instance.Highlight(root.gameObject, new Vector2(-1f, 0), 10);
        }
        else if (GameManager.Instance.PlayerData.gamePhase == 6)
        {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            FirstTimeFlowHighlighter.Instance.Highlight(FindNode(root, GameManager.Instance.PlayerData.LastSelectedNode[GameManager.Instance.activeTree]).gameObject, new Vector2(-1f, 0), 10);
        }
    }

    /// <summary>
    /// Builds back-links from the forward links. The Contains check keeps each parent listed once
    /// even when a node is reached along several paths. CanGetReward and TryToFinishMission depend
    /// on these lists.
    /// </summary>
    public void InitPrevNodes(SportsNode node)
    {
        foreach (SportsNode n in node.NextNodes)
        {
            if (!n.PreviousNodes.Contains(node))
            {
                n.PreviousNodes.Add(node);
            }
            InitPrevNodes(n);
        }
    }

    /// <summary>
    /// Depth-first search from node in pre-order. It matches NodeID, or DataId when isMission is
    /// set, returns the first hit and returns null when nothing matches.
    /// </summary>
    SportsNode FindNode(SportsNode node, int nodeID, bool isMission = false)
    {

        if (isMission)
        {
            if (node.DataId == nodeID)
                return node;

            foreach (SportsNode next in node.NextNodes)
            {
                SportsNode findInChilds = FindNode(next, nodeID, true);
                if (findInChilds != null)
                    return findInChilds;
            }

        }
        else
        {

            if (node.NodeID == nodeID)
                return node;

            foreach (SportsNode next in node.NextNodes)
            {
                SportsNode findInChilds = FindNode(next, nodeID);
                if (findInChilds != null)
                    return findInChilds;
            }
        }
        return null;
    }

    /// <summary>
    /// Pans to a node, or to Root if the id is not found. With zoom 0.75 and offset (x, -50) the x
    /// terms cancel: a node at local (120, 400) gives a content position of (0, -337.5), so the
    /// tree is centred horizontally and only the height depends on the node.
    /// </summary>
    public void CenterSelf(int nodeID, ButtonDelegate delToCallAfter = null)
    {
        SportsNode targetNode = FindNode(Root, nodeID);
        if (targetNode == null)
            targetNode = Root;
        // The wrapper ignores the event type, so delToCallAfter also runs for a cancelled pan. A
        // pan that first reported finished and was then superseded triggers it a second time.
        StartCoroutine(CenterToTarget(targetNode.transform.localPosition, new Vector3(targetNode.transform.localPosition.x, -50, 0), 0.75f,
            delegate (DDAnimator.AnimationEventType a) {
                if (delToCallAfter != null)
                {
                    delToCallAfter();
                }
            }
         ));
    }

    /// <summary>
    /// Handles a click on any node. Which nodes may be clicked depends on gamePhase: 1 to 4 allow
    /// only the root, 5 only the first node showing Unlockable (or the root if none), 6 only the
    /// last selected node, and 7 or 8 no node at all. Phase 0 and phases from 9 on allow any node.
    /// </summary>
    public void OnClickNode(SportsNode NodeThatWasClicked)
    {
        bool clicable = true;
        if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase >= 1 && SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 5)
        {
            if(NodeThatWasClicked.NodeID != root.NodeID)
                clicable = false;
        } else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
        {
            SportsNode unlockNode = GetFirstUnlockable(root);
            if(unlockNode != null)
            {
                if(unlockNode.NodeID != NodeThatWasClicked.NodeID)
                    clicable = false;
            } else
            {
                if(NodeThatWasClicked.NodeID != root.NodeID)
                    clicable = false;
            }
        } else if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 7)
        {
            if(FindNode(root, SingletonBase<GameManager>.Instance.PlayerData.LastSelectedNode[SingletonBase<GameManager>.Instance.activeTree]).NodeID != NodeThatWasClicked.NodeID)
                clicable = false;
        } else if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 9)
        {
            clicable = false;
        }
        if(!clicable)
        {
            // Refused clicks only play the node's rejection feedback. Selection, popup and buttons
            // stay as they were.
            NodeThatWasClicked.SelectNotAllowed();
            return;
        }
        // Reward nodes never open the mission popup. A claimable one is claimed after a pan, and
        // an unclaimable one does nothing.
        if (GetNodeType(NodeThatWasClicked) == TreeNodeDataObject.NodeType.RewardNode)
        {
            // If all previous nodes are finished then the node can be claimed ( reward earned ) -> show message to claim
            if (CanGetReward(NodeThatWasClicked))
            {
                
                // When the popup is open, it is closed with its own pan first and the reward is
                // claimed once that pan finishes, so the two pans do not cancel each other.
                if (SelectedNode != null)
                { 
                     OnClickBackgroundWithDel(
                    delegate()
                    {
                        ClaimReward(NodeThatWasClicked);
                        return true;
                    }
                    );
                }
                else
                {  
                    // Center on Reward node
                    StartCoroutine(CenterToTarget(NodeThatWasClicked.transform.localPosition, new Vector3(NodeThatWasClicked.transform.localPosition.x, -50, 0), 1,
                    delegate (DDAnimator.AnimationEventType type)
                    {
                        if (type == DDAnimator.AnimationEventType.AnimationFinished)
                        {
                            ClaimReward(NodeThatWasClicked);
                        }
                    }
                     ));
                }
            }
            return;
        }


        // Clicking the already selected node does nothing in release builds. Debug builds complete
        // an Unlocked node's mission on the spot.
        if (SelectedNode == NodeThatWasClicked)
        {
            // For Debugging
            if (Debug.isDebugBuild)
            {
                NodeStateEnum currentState = GetNodeState(NodeThatWasClicked);         
                if (currentState == NodeStateEnum.Done)
                {
                    return;
                }
                if (currentState == NodeStateEnum.Inactive)
                {
                    return;
                }
                if (currentState == NodeStateEnum.Locked)
                {
                    return;
                }
                if (currentState == NodeStateEnum.Unlockable)
                {
                    return;
                }
                else if (currentState == NodeStateEnum.Unlocked)
                {
                    // Must come before TryToFinishMission, which returns false for any mission not
                    // saved as Played.
                    SetMissionState(NodeThatWasClicked.DataId, MissionDataObject.MissionStateEnum.Played);

                    TryToFinishMission(NodeThatWasClicked.DataId);

                    // NodeIsDone only animates nodes whose on-screen Status is Unlocked, so this
                    // guarantees it runs.
                    NodeThatWasClicked.Status = NodeStateEnum.Unlocked;
                    DrawEdgesForFinished(EdgeRendererColored, NodeThatWasClicked);

                    NodeIsDone(NodeThatWasClicked);
                }
            }
            return;
        }

        if (SelectedNode != null)
        {
            // Only one node is highlighted at a time.
            SelectedNode.SetHighlight(false);
        }

        SelectedNode = NodeThatWasClicked;
        SelectedNode.SetHighlight(true);

        // Hides the popup during the pan. It reappears, showing the new node, when the pan
        // finishes.
        SetMissionPopupActive(false);

        // All buttons stay hidden during the pan. The arrival callback calls ShowButtons(false) to
        // show the ones that fit the node's Status.
        ShowButtons(true);

        // Zoom 1 with the marker's x as offset: a node at local (150, 300) and a marker at parent
        // x -200 give a content position of (-350, -300), which puts the node under the marker at
        // height 0.
        StartCoroutine(CenterToTarget(NodeThatWasClicked.transform.localPosition, new Vector3(transform.parent.InverseTransformPoint(NodeZoomLocation.position).x, 0, 0), 1,
           delegate(DDAnimator.AnimationEventType type)
           {
              
               if (type == DDAnimator.AnimationEventType.AnimationFinished)
               {
                    SetMissionPopupActive(true);
                    BackgroundButton.enabled = true;
                    ShowButtons(false);

                    // The first-time-flow hooks in PopupIsShown run only after the popup has
                    // finished scaling in.
                    DDBasicAnimations.SimpleTransformScaling(MissionPopup.transform, 0.25f, null,
                    delegate (DDAnimator.AnimationEventType a)
                    {
                        PopupIsShown(NodeThatWasClicked);
                    }
                    );
               }
           }
       ));


        int missionID = NodeThatWasClicked.DataId;
        ButtonDelegate playDel = null;
        ButtonDelegate unlockDel = null;

        // Locked nodes get neither delegate, so SetupButtons leaves both buttons without
        // listeners. ShowButtons hides them for Locked anyway.
        NodeStateEnum state = GetNodeState(NodeThatWasClicked);
        if (state != NodeStateEnum.Locked)
        {
            // Unlockable nodes get both handlers, but ShowButtons shows only the Unlock button for
            // that Status.
            if (state == NodeStateEnum.Unlockable)
            {
                // -> If is unlockable -> wants to unlock this mission

                unlockDel = delegate ()
                {
                    // On success the node steps forward visually and is saved as Unlocked and last
                    // selected. In phase 5 this moves the tutorial to phase 6 and points at Play.
                    if (TicketManager.Instance.UseTickets(NodeThatWasClicked.NodeCost))
                    {
                        NodeThatWasClicked.Advance(false);
                        NodeThatWasClicked.NowUnlocked();
                        ShowButtons(false);
                        SetLastSelectedNode(NodeThatWasClicked);
                        SetNodeState(NodeThatWasClicked, NodeStateEnum.Unlocked);
                        if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
                        {
                            SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
                            SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                            FirstTimeFlowHighlighter.Instance.ResetHighlight();
                            FirstTimeFlowHighlighter.Instance.Highlight(PlayButton);
                        }
                        GameManager.Instance.SaveGame();
                        return true;
                    }
                    else
                    {
                        // Not enough tickets
                        MenuHandler handler = FindObjectOfType<MenuHandler>();
                        // Not enough tickets opens the in-app purchase popup for a ticket refill.
                        // Its bottom button logs the purchase start and its close button just
                        // hides it.
                        Popup pop = handler.GetPopup(Utils.Popups.Iap);
                        //(headerLabel, descLabel, priceLabel, skuLabel, sourceLabel, contentCarId, pivotPosition, closeCallback, bottomButtonClickCallback)
                        pop.Init(
                            SingletonBase<LocalizationManager>.Instance.GetString("iap_ticket_refill"),
                            SingletonBase<LocalizationManager>.Instance.GetString("iap_ticket_refill_desc"),
                            DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem(SKUEnum.sku_refresh_tickets.ToString()),
                            string.Empty,
                            string.Empty,
                            null,
                            new Vector2(),
                            delegate()
                            {
                                pop.Hide();
                            },
                            delegate ()
                            {
                                pop.Hide();
                                SportsEventManager.AddSportsEvent(SportsEvents.BuyItem, new string[] { SKUEnum.sku_refresh_tickets.ToString(), "SportsTree" });
                                SingletonBase<AnalyticsManager>.Instance.LogEventProduct("SportsTree", AnalyticsManager.ProductStateEnum.PurchaseStarted, SKUEnum.sku_refresh_tickets.ToString());
                            });
                        handler.ShowPopup(pop);

                    }
                    // Reached only when tickets are short, because the success branch returns
                    // earlier.
                    SingletonBase<AnalyticsManager>.Instance.LogEventProduct("SportsTree", AnalyticsManager.ProductStateEnum.PurchaseOpened, SKUEnum.sku_refresh_tickets.ToString());
                    return false;
                };
            }
            // Picks one of three launch paths: missions with a CarsForP1 setting start at once,
            // players with a single open car start with p1Car 0, and everyone else picks a car
            // first. Every launch in phase 6 from an Unlocked node moves the tutorial to phase 7
            // and records missionThatWasPlayed.
            playDel = delegate ()
            {
                SportsMissionTemplate template = NewSportsMissionManager.Instance.LoadMission(NodeThatWasClicked.DataId);
                bool carResourceNeeded = false;
                foreach(SportsMissionSetting s in template.MissionSettings)
                {
                    if(s.GetMissionSettingType == SportsMissionSettingType.CarsForP1)
                    {
                        carResourceNeeded = true;
                        break;
                    }
                }
                if(carResourceNeeded)
                {
                    if(GameManager.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == NodeStateEnum.Unlocked)
                    {
                        GameManager.Instance.PlayerData.gamePhase += 1;
                        SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
                        GameManager.Instance.SaveGame();
                    }
                    GameManager.Instance.matchSettings.gameMode = GameMode.FootballMission;

                    // SceneManager.LoadScene completes on a later frame, so the assignments that
                    // follow still run in this scene.
                    SceneManager.LoadScene("Game");
                    GameManager.Instance.activeScene = Scenes.Main;
                    SetLastSelectedNode(NodeThatWasClicked);
                    GameManager.Instance.missionThatWasPlayed = NodeThatWasClicked.DataId; // MissionID

                    return true;
                } else
                {
                    // Check if player has cars to start a game, if not start it with car id 0 and disable boost etc.
                    if(GameManager.Instance.PlayerData.openCarIds.Count == 1)
                    {
                        if(GameManager.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == NodeStateEnum.Unlocked)
                        {
                            GameManager.Instance.PlayerData.gamePhase += 1;
                            SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
                            GameManager.Instance.SaveGame();
                        }
                        GameManager.Instance.matchSettings.gameMode = GameMode.FootballMission;

                        SceneManager.LoadScene("Game");
                        GameManager.Instance.activeScene = Scenes.Main;
                        GameManager.Instance.matchSettings.p1Car = 0;
                        SetLastSelectedNode(NodeThatWasClicked);
                        GameManager.Instance.missionThatWasPlayed = NodeThatWasClicked.DataId; // MissionID
                        return true;
                    }
                    // Show selection Popup
                    MenuHandler handler = GameObject.FindObjectOfType<MenuHandler>();
                    carselectionpopup = handler.GetPopup(Popups.CharacterSelect);
                    Popup.BtnDelegate cancel = delegate()
                    {
                        carselectionpopup.Hide();
                        carselectionpopup = null;
                    };
                    Popup.BtnDelegate select = delegate()
                    {
                        // A car counts only if it is open or is car 0. Any other choice does
                        // nothing and leaves the popup open.
                        if (GameManager.Instance.PlayerData.openCarIds.Contains( GameManager.Instance.matchSettings.p1Car)
                            || GameManager.Instance.matchSettings.p1Car == 0)
                        {
                            if(GameManager.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == NodeStateEnum.Unlocked)
                            {
                                GameManager.Instance.PlayerData.gamePhase += 1;
                                SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(GameManager.Instance.PlayerData.gamePhase);
                                GameManager.Instance.SaveGame();
                            }
                            carselectionpopup = null;
                            GameManager.Instance.matchSettings.gameMode = GameMode.FootballMission;

                            SceneManager.LoadScene("Game");
                            GameManager.Instance.activeScene = Scenes.Main;
                            SetLastSelectedNode(NodeThatWasClicked);
                            GameManager.Instance.missionThatWasPlayed = NodeThatWasClicked.DataId; // MissionID
                        }
                    };

                    carselectionpopup.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, new Vector2(), cancel, select);
                    handler.ShowPopup(carselectionpopup);
                    return true;
                }
            };
        }

        // Popup text comes from the mission template. Debug builds prefix the NodeID to the name.
        SportsMissionTemplate thisMission = NewSportsMissionManager.Instance.GetMission(missionID);
        UnlockCost.text = NodeThatWasClicked.NodeCost.ToString();
        MissionPopup.GetComponent<NewProgressionMissionPopup>().Initialize(MissionPopupColor, null,
            Debug.isDebugBuild ? NodeThatWasClicked.NodeID + " : " + SingletonBase<LocalizationManager>.Instance.GetString( thisMission.MissionName) : SingletonBase<LocalizationManager>.Instance.GetString(thisMission.MissionName),
                SingletonBase<LocalizationManager>.Instance.GetString(thisMission.MissionDescrption),
                null, Header, NodeThatWasClicked.NodeCost, NodeThatWasClicked.DataId);
        // Replaces the listeners from the previous selection and re-enables both buttons. Null
        // delegates leave a button without a listener.
        SetupButtons(playDel, unlockDel);

        FirstTimeFlowHighlighter.Instance.ResetHighlight();
        ScrollRect.vertical = false;
    }

    /// <summary>
    /// Moves the first-time flow forward once the popup is visible: phase 1 becomes 2, which
    /// highlights Play in the same call.
    /// </summary>
    private void PopupIsShown(SportsNode NodeThatWasClicked)
    {
        if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 1)
        {
            SingletonBase<GameManager>.Instance.PlayerData.gamePhase += 1;
            SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
            GameManager.Instance.SaveGame();
        }

        if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 2)
        {
            FirstTimeFlowHighlighter.Instance.Highlight(PlayButton);
        }

        // In phase 5 only an Unlockable node leads to Unlock. Any other node has Play disabled
        // until SetupButtons re-enables it on the next selection.
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5 && NodeThatWasClicked.Status == NodeStateEnum.Unlockable)
        {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            FirstTimeFlowHighlighter.Instance.Highlight(UnlockButton);
        } else if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
        {
            PlayButton.GetComponent<Button>().interactable = false;
        }

        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6 && NodeThatWasClicked.Status == NodeStateEnum.Unlocked)
        {
            FirstTimeFlowHighlighter.Instance.ResetHighlight();
            FirstTimeFlowHighlighter.Instance.Highlight(PlayButton);
        }
    }

    /// <summary>
    /// Saves the reward as Claimed and the node as Done before the animation, so a second click
    /// fails CanGetReward. Currency is granted and the dialog shown only when NowFinished calls
    /// back.
    /// </summary>
    void ClaimReward(SportsNode node)
    {
        SetRewardState(node.DataId, RewardDataObject.RewardStateEnum.Claimed);
        SetNodeState(node, NodeStateEnum.Done);
        node.Advance(false);
        node.NowFinished(delegate()
        {
            foreach (SportsNodeReward item in node.Rewards)
            {
               RewardPlayerWith(item, node);    
            }
            // Show Report Card Popup
            ShowRewardedPopup(node.Rewards);
        });
    }

    /// <summary>
    /// Only coin rewards open a dialog, one for each coin entry. Ticket and upgrade-point entries
    /// only log.
    /// </summary>
    private void ShowRewardedPopup(List<SportsNodeReward> rewards)
    {
        foreach(SportsNodeReward r in rewards)
        {
            switch (r.RType)
            {
                case SportsNodeReward.RewardType.Coins:
                    CoinsPurchasedDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<CoinsPurchasedDialog>();

                    dialog.Show(r.Amount,
                        delegate ()
                        {
                            SportsEventManager.AddSportsEvent(SportsEvents.Feel_Good);
                        });
                    break;
                case SportsNodeReward.RewardType.Tickets:
                    Debug.Log("Ticket reward popup not implemented");
                    break;
                case SportsNodeReward.RewardType.UpgradePoints:
                    Debug.Log("UpgradePoints reward popup not implemented");
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the amount to the player's balance and starts the counter animation from the node's
    /// world position. Upgrade points grant nothing.
    /// </summary>
    private void RewardPlayerWith(SportsNodeReward reward, SportsNode node)
    {
        switch (reward.RType)
        {
            case SportsNodeReward.RewardType.Coins:
                SingletonBase<GameManager>.Instance.PlayerData.coins += reward.Amount;
                CoinCountUpdater.CoinsAddedFrom(node.transform.position);
                break;
            case SportsNodeReward.RewardType.Tickets:
                SingletonBase<GameManager>.Instance.PlayerData.tickets += reward.Amount;
                TicketCountUpdater.TicketsAddedFrom(node.transform.position);
                break;
            case SportsNodeReward.RewardType.UpgradePoints:
                
                break;
        }
    }

    /// <summary>
    /// A reward seen for the first time is stored as Unclaimed and saved before it is returned.
    /// </summary>
    private RewardDataObject.RewardStateEnum GetRewardState(int id)
    {
        if (!GameManager.Instance.PlayerData.RewardStates.ContainsKey(id))
        {
            GameManager.Instance.PlayerData.RewardStates.Add(id, new RewardDataObject(RewardDataObject.RewardStateEnum.Unclaimed));
            GameManager.Instance.SaveGame();
        }
        return GameManager.Instance.PlayerData.RewardStates[id].RewardState;
    }

    /// <summary>
    /// Creates the entry if needed, overwrites its state and saves on every call.
    /// </summary>
    private void SetRewardState(int id, RewardDataObject.RewardStateEnum state)
    {
        if (!GameManager.Instance.PlayerData.RewardStates.ContainsKey(id))
        {
            GameManager.Instance.PlayerData.RewardStates.Add(id, new RewardDataObject(RewardDataObject.RewardStateEnum.Unclaimed));
        }

        GameManager.Instance.PlayerData.RewardStates[id].RewardState = state;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Does nothing unless the display Status is Unlocked. Advances the node and any Locked
    /// children whose saved state has moved on, animates the edges and closes the popup.
    /// </summary>
    void NodeIsDone(SportsNode NodeThatFinished)
    {
        int missionID = NodeThatFinished.DataId;

        // The guard stops a node that already shows Done from being animated again.
        if (NodeThatFinished.Status == NodeStateEnum.Unlocked)
        {
            Debug.Log("Node is now finished");
            NodeThatFinished.Advance(false);
            NodeThatFinished.NowFinished();
            foreach (SportsNode nextNode in NodeThatFinished.NextNodes)
            {
                // Children that still show Locked while saved as unlockable or further step
                // forward once. Their line animation later calls NowUnlockable.
                if(nextNode.Status == NodeStateEnum.Locked && GetNodeState(nextNode) != NodeStateEnum.Locked)
                    nextNode.Advance(false);
            }
            DrawEdgesForFinished(EdgeRendererColored, NodeThatFinished);
            // Closes the popup with a pan if it is open. The next two lines hide it directly when
            // it was already closed.
            OnClickBackground ();

            SetMissionPopupActive(false);
			BackgroundButton.enabled = false;


            // SAve stuff
            GameManager.Instance.SaveGame();
        }
    }

    /// <summary>
    /// A reward is claimable while unclaimed and every parent is saved as Done. A reward node with
    /// no parents is claimable at once because the loop never runs.
    /// </summary>
    bool CanGetReward(SportsNode node)
    {
        if(GetNodeType(node) == TreeNodeDataObject.NodeType.RewardNode)
        {
            if(GetRewardState(node.DataId) != RewardDataObject.RewardStateEnum.Claimed)
            {
                // Check if previous nodes are done
                bool done = true;
                foreach (SportsNode n in node.PreviousNodes)
                {
                    if (GetNodeState(n) != TreeNodeDataObject.NodeStateEnum.Done)
                    {
                        done = false;
                        break;
                    }   
                }
                return done;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws the grey edges for the whole tree, whatever the node states, when the mode is Direct.
    /// </summary>
    void DrawBackgroundEdges ()
    {
        LineRenderer prefab = EdgeRendererBackground;
        switch (EdgeDrawMode) {
        case EdgeDrawStyle.none:
            return;
        case EdgeDrawStyle.Direct:
            DrawDirectEdgesForTree(prefab, Root);
            break;
        }

    }

    /// <summary>
    /// Draws the coloured edges out of finished nodes. It stops at the node recorded in
    /// finishedNode so that node's edges can be animated instead.
    /// </summary>
    void DrawUnlockedEdges()
    {
        LineRenderer prefab = EdgeRendererColored;
        switch (EdgeDrawMode)
        {
            case EdgeDrawStyle.none:
                return;
            case EdgeDrawStyle.Direct:
                DrawDirectEdgesForUnlocked(prefab, Root);
                break;
        }

    }

    /// <summary>
    /// Animates one line to each child. Each arrival marks that child Unlockable on screen, and the
    /// last arrival turns vertical scrolling back on. A node with no children starts no animations,
    /// and this method then leaves scrolling as it is.
    /// </summary>
    void DrawEdgesForFinished(LineRenderer edgeRenderer, SportsNode start)
    {
        startedLineAnimations = start.NextNodes.Count;
        foreach (SportsNode node in start.NextNodes)
        {
            LineRenderer lr = Instantiate<GameObject>(edgeRenderer.gameObject).GetComponent<LineRenderer>();
            lr.transform.SetParent(edgeRenderer.transform.parent, false);
            StartCoroutine(AnimateLine(lr, start, node,delegate() { node.NowUnlockable (); startedLineAnimations--;
                if (startedLineAnimations == 0)
                {
                    ScrollRect.vertical = true;
                }
            }));
            lr.gameObject.SetActive(true);           
        }
    }

    void DrawDirectEdgesForUnlocked(LineRenderer edgeRenderer, SportsNode start)
    {
        // Assigns Status its current value, which runs the property setter again without changing
        // the value.
        start.Status = start.Status;

        // Recursion goes on only through nodes saved as Done. The finishedNode is left out because
        // its edges are animated later by NodeIsDone.
        if (GetNodeState(start) != NodeStateEnum.Done || start.NodeID == GameManager.Instance.finishedNode)
            return;

        foreach (SportsNode node in start.NextNodes)
        {
            LineRenderer lr = Instantiate<GameObject>(edgeRenderer.gameObject).GetComponent<LineRenderer>();
            lr.transform.SetParent(edgeRenderer.transform.parent, false);
            Vector3[] points = new Vector3[2];
            // Offset in direction (to not overlay the nodes)
            Vector3 dir = start.transform.position - node.transform.position;
            Vector3 dirMinus = -dir.normalized;
            points[0] = lr.transform.InverseTransformPoint(start.transform.position);
            points[1] = lr.transform.InverseTransformPoint(node.transform.position);
            points[0] += dirMinus * 25.0f;
            points[1] -= dirMinus * 25.0f;
            lr.SetPositions(points);
            lr.gameObject.SetActive(true);
            DrawDirectEdgesForUnlocked(edgeRenderer, node);
        }
    }

    /// <summary>
    /// Draws one line between the node centres without the end offsets. The end node must be passed
    /// in.
    /// </summary>
    void DrawDirectEdge(LineRenderer edgeRenderer, SportsNode start, SportsNode end = null)
    {
        LineRenderer lr = Instantiate<GameObject>(edgeRenderer.gameObject).GetComponent<LineRenderer>();
        lr.transform.SetParent(edgeRenderer.transform.parent, false);
        Vector3[] points = new Vector3[2];
        points[0] = lr.transform.InverseTransformPoint(start.transform.position);
        points[1] = lr.transform.InverseTransformPoint(end.transform.position);
        lr.gameObject.SetActive(true);
        lr.SetPositions(points);
    }

    /// <summary>
    /// Recurses through every child, so a node reached from several parents gets each incoming
    /// edge, and its subtree is walked once for each such path.
    /// </summary>
    void DrawDirectEdgesForTree(LineRenderer edgeRenderer, SportsNode start)
    {
        foreach (SportsNode node in start.NextNodes)
        {
            LineRenderer lr = Instantiate<GameObject>(edgeRenderer.gameObject).GetComponent<LineRenderer>();
            lr.transform.SetParent(edgeRenderer.transform.parent, false);
            Vector3[] points = new Vector3[2];
            // Offset in direction (to not overlay the nodes)
            Vector3 dir = start.transform.position - node.transform.position;
            Vector3 dirMinus = -dir.normalized;
            points[0] = lr.transform.InverseTransformPoint(start.transform.position);
            points[1] = lr.transform.InverseTransformPoint(node.transform.position);
            points[0] += dirMinus * 25.0f;
            points[1] -= dirMinus * 25.0f;
            lr.SetPositions(points);
            lr.gameObject.SetActive(true);
            DrawDirectEdgesForTree(edgeRenderer, node);
        }
    }

    IEnumerator AnimateLine(LineRenderer lr, SportsNode start, SportsNode end, LineReachedNode del = null)
    {
        // Create Start Pos
        Vector3 dir = (end.transform.position - start.transform.position);
        Vector3 dirNormalized = dir.normalized;
        Vector3[] points = new Vector3[2];

        Vector3 localStart = start.transform.position;
        Vector3 localEnd = end.transform.position;

        localStart = lr.transform.InverseTransformPoint(localStart);
        localEnd = lr.transform.InverseTransformPoint(localEnd);

        localStart += dirNormalized * 30.0f;
        localEnd -= dirNormalized * 30.0f;

        dirNormalized *= 6.0f;

        float distance = Vector3.Distance(localStart, localEnd);
        int framesNeeded = (int)(distance / dirNormalized.magnitude);
        int frames = 0;

        // The spot is moved to the tip in world space every frame and destroyed before the
        // callback runs.
        GameObject weldingSpot = GameObject.Instantiate(WeldingSpotObject);
        weldingSpot.SetActive(true);

        points[0] = localStart;
        points[1] = localStart;

        while (frames <= framesNeeded)
        {
            points[1] = points[1] + dirNormalized;
            lr.SetPositions(points);
            frames++;
            weldingSpot.transform.position = lr.transform.TransformPoint(points[1]);
            yield return null;
        }

        
        Destroy(weldingSpot);
        if (del != null)
        {
            del();
        }
    }

    void DrawToPoints(List<Vector3> points)
    {
    }

    /// <summary>
    /// Nodes reached through several parents are rewired more than once. RemoveAllListeners keeps
    /// it to one listener each.
    /// </summary>
    void SetupButtonsForNodes(SportsNode root)
    {
        root.GetComponent<Button>().onClick.RemoveAllListeners();
        root.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(delegate { OnClickNode(root); }));
        foreach (SportsNode n in root.NextNodes)
        {
            SetupButtonsForNodes(n);
        }
    }

    // Camera
    private IEnumerator CenterToTarget(Vector3 target, Vector3 offset, float zoom, DDAnimator.DDAnimationEvent targetReached)
    {
        target = target * (zoom);
        offset = offset * (zoom);

        coroutineNumber++;
        int id = coroutineNumber;

        Vector3 camSpeed = Vector3.zero;

        // The content position that puts the target at the offset point: -target*zoom +
        // offset*zoom.
        Vector3 newP = -target + offset;
        float oldDistance = Vector3.Distance(transform.localPosition, newP);
        float currentDistance = Vector3.Distance(transform.localPosition, newP);

        bool reachedTarget = false;
        float checkDistance = 1.0f;
        Vector3 absoluteOld = transform.localPosition;
        Vector3 absoluteNew = Vector3.zero;
        float minDiff = 0.5f;

        // Starts the zoom alongside the move. The two coroutines finish on their own schedules.
        StartCoroutine(Zooming(zoom));
        // Runs until within 0.1 units or until a newer pan takes a new id.
        while (currentDistance >= 0.1f && this.coroutineNumber == id)
        {
            movingToSomewhere = !reachedTarget;
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newP, ref camSpeed, 0.25f);
            // Speed at or below 10 units per second counts as arrived for the callback, but the
            // movement goes on until one of the exit checks stops it.
            if (!reachedTarget && camSpeed.magnitude <= 10.0f)
            {
                if (targetReached != null)
                {
                    targetReached(DDAnimator.AnimationEventType.AnimationFinished);
                }
                reachedTarget = true;
            }
            // A growing distance means SmoothDamp overshot, so the pan stops here and the final
            // snap puts the content in place.
            if (oldDistance < Vector3.Distance(transform.localPosition, newP))
            {
                if (!reachedTarget && targetReached != null)
                {
                    targetReached(DDAnimator.AnimationEventType.AnimationFinished);
                }
                reachedTarget = true;
                break;
            }
            checkDistance -= Time.deltaTime;
            yield return null;
            oldDistance = currentDistance;
            currentDistance = Vector3.Distance(transform.localPosition, newP);
            // Once per second of frame time the pan checks its progress and gives up if it moved
            // less than 0.5 units in that second.
            if (checkDistance <= 0.0f)
            {
                checkDistance = 1.0f;
                absoluteNew = transform.localPosition;
                if (Vector3.Distance(absoluteOld, absoluteNew) < minDiff)
                {
                    if (!reachedTarget && targetReached != null)
                    {
                        targetReached(DDAnimator.AnimationEventType.AnimationFinished);
                    }
                    reachedTarget = true;
                    break;
                }
                absoluteOld = absoluteNew;
            }
        }
        // Only the latest pan snaps to the exact position. A superseded pan reports
        // AnimationCancelled instead.
        if (coroutineNumber == id)
        {
            transform.localPosition = newP;
            movingToSomewhere = false;
        }
        else
        {
            if (targetReached != null)
            {
                targetReached(DDAnimator.AnimationEventType.AnimationCancelled);
            }
        }
    }
    
    /// <summary>
    /// Smoothly scales the content to a uniform ztarget. A repeat request for the current target
    /// returns at once, and a newer target stops this loop without snapping.
    /// </summary>
    IEnumerator Zooming(float ztarget)
    {

        if (ZoomTarget != ztarget)
        {
            ZoomTarget = ztarget;
            Vector3 currentScale = Vector3.zero;
            Vector3 newScale = new Vector3(ztarget, ztarget, ztarget);
            while (ZoomTarget == ztarget)
            {
                if (transform.localScale.x == ztarget)
                {
                    break;
                }
                transform.localScale = Vector3.SmoothDamp(transform.localScale, newScale, ref currentScale, 0.25f);
                // Scale velocity below 0.01 counts as settled, and the scale is then snapped to
                // the exact target.
                if (currentScale.magnitude < 0.01f)
                    break;
                yield return null;
            }
            if (ZoomTarget == ztarget)
                transform.localScale = newScale;
            yield return null;
        }
    }

    /// <summary>
    /// Works like OnClickBackground, but runs del after the closing pan finishes. If the popup is
    /// not active nothing happens and del never runs.
    /// </summary>
    void OnClickBackgroundWithDel(ButtonDelegate del)
    {
        if (MissionPopup.activeInHierarchy)
        {
            SetMissionPopupActive(false);
            BackgroundButton.enabled = false;

            SelectedNode.SetHighlight(false);

            StartCoroutine(CenterToTarget(SelectedNode.transform.localPosition, new Vector3(SelectedNode.transform.localPosition.x, -50, 0), 0.75f,
            delegate(DDAnimator.AnimationEventType type)
            {
                if (type == DDAnimator.AnimationEventType.AnimationFinished)
                {
                    ScrollRect.vertical = true;
                    ShowButtons(false);
                    del ();
                }
               
            }
            ));
            // Cleared before the pan ends, so ShowButtons(false) in the callback finds no
            // selection and shows only the next-mission button.
            SelectedNode = null;

            ShowButtons(true);
        }
    }



    /// <summary>
    /// Closes the popup, removes the highlight and pans back out to zoom 0.75 centred horizontally
    /// on the tree. It does nothing when no popup is open.
    /// </summary>
    public void OnClickBackground()
    {
        if (MissionPopup.activeInHierarchy)
        {
            SetMissionPopupActive(false);
            BackgroundButton.enabled = false;

            SelectedNode.SetHighlight(false);

            StartCoroutine(CenterToTarget(SelectedNode.transform.localPosition, new Vector3(SelectedNode.transform.localPosition.x, -50, 0), 0.75f,
            delegate(DDAnimator.AnimationEventType type)
            {
                if (type == DDAnimator.AnimationEventType.AnimationFinished)
                {
                    ScrollRect.vertical = true;
                    ShowButtons(false);
                }
            }
            ));
            SelectedNode = null;

            ShowButtons(true);
        }
        
    }

    public void OnClickEvent()
    {
        Debug.Log("OnClickEvent Sent");
        OnClickBackground();
    }

    /// <summary>
    /// Sizes this RectTransform to the node bounding box plus 400 units on each axis: nodes
    /// spanning x from -300 to 500 give a width of 1200.
    /// </summary>
    void CalculateSize()
    {
        // All four bounds start at the root so the recursive pass only has to widen them.
        maxX = Root.transform.position.x;
        minX = Root.transform.position.x;
        maxY = Root.transform.position.y;
        minY = Root.transform.position.y;

        UpdateSizes(Root);

        float xBoundsSize = ((maxX - minX) + 400);
        float yBoundsSize = ((maxY - minY) + 400);

        GetComponent<RectTransform>().sizeDelta = new Vector2(xBoundsSize, yBoundsSize);
    }


    /// <summary>
    /// Finds the maximum size of the tree.
    /// </summary>
    /// <param name="node"></param>
    void UpdateSizes(SportsNode node)
    {
        if (node.transform.position.x > maxX)
        {
            maxX = node.transform.position.x;
        }
        if (node.transform.position.x < minX)
        {
            minX = node.transform.position.x;
        }
        if (node.transform.position.y > maxY)
        {
            maxY = node.transform.position.y;
        }
        if (node.transform.position.y < minY)
        {
            minY = node.transform.position.y;
        }

        foreach (SportsNode n in node.NextNodes)
        {
            UpdateSizes(n);
        }
    }

    void OnNextMissionClicked()
    {
        Debug.Log("Select Next Mission in line");
    }

    /// <summary>
    /// Re-enabling both buttons undoes the Play lock that PopupIsShown sets in phase 5.
    /// </summary>
    void SetupButtons(ButtonDelegate play = null, ButtonDelegate unlock = null)
    {
        PlayButton.GetComponent<Button>().onClick.RemoveAllListeners();
        UnlockButton.GetComponent<Button>().onClick.RemoveAllListeners();

        PlayButton.GetComponent<Button>().interactable = true;
        UnlockButton.GetComponent<Button>().interactable = true;

        if (play != null)
        {
            PlayButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(delegate { play(); }));
        }
        if (unlock != null)
        {
            UnlockButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(delegate { unlock(); }));
        }
    }

    /// <summary>
    /// Passing true hides all three buttons. Otherwise the choice follows the selected node's
    /// on-screen Status: no selection shows Next, Locked shows nothing, Unlockable shows Unlock,
    /// and any other state shows Play.
    /// </summary>
    void ShowButtons(bool hideAll = false)
    {
        if (hideAll)
        {
            PlayButton.SetActive(false);
            UnlockButton.SetActive(false);
            NextMissionButton.SetActive(false);
        }
        else if (SelectedNode == null)
        {
            PlayButton.SetActive(false);
            UnlockButton.SetActive(false);
            NextMissionButton.SetActive(true);
        }
        else if (SelectedNode.Status == NodeStateEnum.Locked)
        {
            PlayButton.SetActive(false);
            UnlockButton.SetActive(false);
            NextMissionButton.SetActive(false);
        }
        else if (SelectedNode.Status == NodeStateEnum.Unlockable)
        {
            PlayButton.SetActive(false);
            UnlockButton.SetActive(true);
            NextMissionButton.SetActive(false);
        }
        else
        {
            PlayButton.SetActive(true);
            UnlockButton.SetActive(false);
            NextMissionButton.SetActive(false);
        }
    }

    /// <summary>
    /// Sets each node's on-screen Status from its saved state, parents before children. This order
    /// matters: a parent's TryToFinishMission adds children to unlockableNodes before those
    /// children are visited.
    /// </summary>
    void InitializeNodes(SportsNode node)
    {
        NodeStateEnum state = NodeStateEnum.Locked;
        state = GetNodeState(node);
        // The node just finished stays shown as Unlocked so that NodeIsDone can later play its
        // finish animation.
        if (node.NodeID == GameManager.Instance.finishedNode)
        {
            node.Status = NodeStateEnum.Unlocked;
        }
        else if ((state == NodeStateEnum.Unlocked))
        {
            // A saved-Unlocked node whose mission was played is finished here. It is saved as Done
            // but shown as Unlocked until its finish animation plays.
            if (GetMissionState(node.DataId) == MissionDataObject.MissionStateEnum.Played)
            {
                if (TryToFinishMission(node.DataId))
                {
                    node.Status = NodeStateEnum.Unlocked;
                    GameManager.Instance.SaveGame();
                }
            }
            else
            {
                node.Status = NodeStateEnum.Unlocked;
            }
        }
        else if (GameManager.Instance.unlockableNodes.Contains(node.NodeID))
        {
            // Children that just became unlockable still show Locked, and NodeIsDone moves them
            // forward with their edge animation.
            node.Status = NodeStateEnum.Locked;
        }
        else
        {
            node.Status = state;
        }

        foreach (SportsNode next in node.NextNodes)
        {
            InitializeNodes(next);
        }
    }

    /// <summary>
    /// Looks for the node with nodeID and plays its finish animation if it is saved as Done. It
    /// does not search below a matching node, and it returns true only when it played an animation.
    /// </summary>
    bool CheckForRecentlyFinishedNode(int nodeID, SportsNode node)
    {

        if (node.NodeID == nodeID)
        {
            if (GetNodeState(node) == NodeStateEnum.Done)
            {
                NodeIsDone(node);
                return true; // It was finished
            }
        }
        else
        {
            foreach (SportsNode n in node.NextNodes)
            {
                if (CheckForRecentlyFinishedNode(nodeID, n))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Creates the entry if needed, overwrites its state and saves on every call.
    /// </summary>
    private void SetMissionState(int id, MissionDataObject.MissionStateEnum state)
    {
        if (!GameManager.Instance.PlayerData.MissionStates.ContainsKey(id))
        {
			GameManager.Instance.PlayerData.MissionStates.Add (id, new MissionDataObject(MissionDataObject.MissionStateEnum.Unplayed));
        }
        GameManager.Instance.PlayerData.MissionStates[id].MissionState = state;
        GameManager.Instance.SaveGame();
    }

    private void SetNodeState(SportsNode node, NodeStateEnum state)
    {
        // The analytics event gets the requested state, not the reward conversion below, along
        // with the old state and the stored entry.
        if(GetNodeState(node) != state)
        {
            SingletonBase<AnalyticsManager>.Instance.LogEventNodeStateChanged(state, GetNodeState(node), GameManager.Instance.PlayerData.NodeStates[node.NodeID]);
        }
        // A reward node asked to become Unlockable is saved as Unlocked.
        if (GetNodeType(node) == TreeNodeDataObject.NodeType.RewardNode && state == NodeStateEnum.Unlockable)
        {
            state = NodeStateEnum.Unlocked; // A reward node cannot be normally unlocked -> but a reward can be claimed
        }


        GameManager.Instance.PlayerData.NodeStates[node.NodeID].NState = state;
        GameManager.Instance.SaveGame();
    }

    private MissionDataObject.MissionStateEnum GetMissionState(int id)
    {
        if (!GameManager.Instance.PlayerData.MissionStates.ContainsKey(id))
        {
            GameManager.Instance.PlayerData.MissionStates.Add(id, new MissionDataObject(MissionDataObject.MissionStateEnum.Unplayed));
            GameManager.Instance.SaveGame();
        }
        return GameManager.Instance.PlayerData.MissionStates[id].MissionState;
    }


    /// <summary>
    /// The first read of a node seeds its saved entry from the scene node's current Status, NType
    /// and DataId. Later reads use only the saved value.
    /// </summary>
    private NodeStateEnum GetNodeState(SportsNode node)
    {
        if (!GameManager.Instance.PlayerData.NodeStates.ContainsKey(node.NodeID))
        {
            GameManager.Instance.PlayerData.NodeStates.Add(node.NodeID, new TreeNodeDataObject(node.NodeID, node.NType, node.Status, node.DataId));
            GameManager.Instance.SaveGame();
        }
        return GameManager.Instance.PlayerData.NodeStates[node.NodeID].NState;
    }

    /// <summary>
    /// Each tree keeps its own last selected node and defaults to Root the first time it is read.
    /// </summary>
    private int GetLastSelectedNode()
    {
		if (!GameManager.Instance.PlayerData.LastSelectedNode.ContainsKey (GameManager.Instance.activeTree)) {
			GameManager.Instance.PlayerData.LastSelectedNode.Add (GameManager.Instance.activeTree, Root.NodeID);
            GameManager.Instance.SaveGame();
        }
		return GameManager.Instance.PlayerData.LastSelectedNode [GameManager.Instance.activeTree];
    }

    /// <summary>
    /// Does not save by itself. The value persists with the next SaveGame call.
    /// </summary>
    private void SetLastSelectedNode(SportsNode node)
    {
        GameManager.Instance.PlayerData.LastSelectedNode[GameManager.Instance.activeTree] = node.NodeID;
    }


    private TreeNodeDataObject.NodeType GetNodeType(SportsNode node)
    {
        if (!GameManager.Instance.PlayerData.NodeStates.ContainsKey(node.NodeID))
        {
            GameManager.Instance.PlayerData.NodeStates.Add(node.NodeID, new TreeNodeDataObject(node.NodeID, node.NType, node.Status, node.DataId));
            GameManager.Instance.SaveGame();
        }
        return GameManager.Instance.PlayerData.NodeStates[node.NodeID].NType;
    }

    /// <summary>
    /// Turns a Played mission into a Done node and unlocks children whose parents are all Done. A
    /// child with parents A (Done) and B (Unlocked) stays Locked until B finishes as well. It
    /// returns true for any Played mission, even one whose node is already Done.
    /// </summary>
    public bool TryToFinishMission(int missionID)
    {
        if (missionID < 0)
            return false;

        // A mission that was not played also clears any pending finishedNode.
        if (GetMissionState(missionID) != MissionDataObject.MissionStateEnum.Played)
        {
            GameManager.Instance.finishedNode = -1;
            return false;
        }

        SportsNode node = FindNode(root, missionID, true);
        // finishedNode is set only on the first move to Done, so later calls do not replay the
        // animation.
        if (GetNodeState(node) != NodeStateEnum.Done)
        {
            GameManager.Instance.finishedNode = node.NodeID;
        }
        SetNodeState(node, NodeStateEnum.Done);

        foreach (SportsNode next in node.NextNodes)
        {
            if (GetNodeState(next) == NodeStateEnum.Locked)
            {
                // Check if all previous Nodes were Done
                bool unlockable = true;
                foreach (SportsNode previous in next.PreviousNodes)
                {
                    if (GetNodeState(previous) != NodeStateEnum.Done)
                    {
                        unlockable = false;
                        break;
                    }
                }
                if (unlockable)
                {
                    SetNodeState(next, NodeStateEnum.Unlockable);
                    // Recording the id keeps the child showing Locked during InitializeNodes until
                    // its edge animation plays.
                    GameManager.Instance.unlockableNodes.Add(next.NodeID);
                }
            }
        }

        GameManager.Instance.missionThatWasPlayed = -1;
        return true;
    }

    public void CenterToRoot()
    {
        CenterSelf(root.NodeID);
    }

    /// <summary>
    /// Each new gamePhase value is handled once. Phase 0 is raised to 1 and highlights the root in
    /// the same pass. Phase 5 highlights and pans to the first node showing Unlockable, or the
    /// root.
    /// </summary>
    IEnumerator CheckFTF()
    {
        while (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 6)
        {
            if (treeGamePhase != SingletonBase<GameManager>.Instance.PlayerData.gamePhase)
            {
                // First Time Flow1
                if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 0)
                {
                    SingletonBase<GameManager>.Instance.PlayerData.gamePhase++;
                    SingletonBase<AnalyticsManager>.Instance.LogFirstTimeFlow(SingletonBase<GameManager>.Instance.PlayerData.gamePhase);
                    GameManager.Instance.SaveGame();
                }
                
                if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 1)
                {
                    FirstTimeFlowHighlighter.Instance.ResetHighlight();
                    FirstTimeFlowHighlighter.Instance.Highlight(root.gameObject, new Vector2(-1f, 0), 10);
                }
                if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
                {
                    FirstTimeFlowHighlighter.Instance.ResetHighlight();
                    SportsNode unlockNode = GetFirstUnlockable(root);
                    if (unlockNode != null)
                    {
                        FirstTimeFlowHighlighter.Instance.Highlight(unlockNode.gameObject);
                        CenterSelf(unlockNode.NodeID);
                    }
                    else
                    {
                        FirstTimeFlowHighlighter.Instance.Highlight(root.gameObject);
                        CenterSelf(root.NodeID);
                    }
                }

                treeGamePhase = SingletonBase<GameManager>.Instance.PlayerData.gamePhase;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Pre-order search by on-screen Status, not saved state. Children held at Locked through
    /// unlockableNodes are not found until they have stepped forward.
    /// </summary>
    SportsNode GetFirstUnlockable(SportsNode nodeToTest)
    {
        if (nodeToTest.Status == NodeStateEnum.Unlockable)
        {
            return nodeToTest;
        }
        else
        {
            foreach (SportsNode next in nodeToTest.NextNodes)
            {
                SportsNode result = GetFirstUnlockable(next);
                if (result != null)
                    return result;
            }
            return null;
        }
    }

	public bool PopupOpen()
	{
		if (MissionPopup != null) {
			return MissionPopup.activeInHierarchy;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Hiding the popup points the first-time-flow highlight back at the right node for the current
	/// phase.
	/// </summary>
	void SetMissionPopupActive(bool active)
	{
		MissionPopup.SetActive (active);
        if (!active)
        {
            if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 3)
            {
                FirstTimeFlowHighlighter.Instance.ResetHighlight();
                FirstTimeFlowHighlighter.Instance.Highlight(root.gameObject, new Vector2(-1f, 0), 10);
            }
            else if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 5)
            {
                FirstTimeFlowHighlighter.Instance.ResetHighlight();
                SportsNode unlockNode = GetFirstUnlockable(root);
                if (unlockNode != null)
                    FirstTimeFlowHighlighter.Instance.Highlight(unlockNode.gameObject, new Vector2(-1f, 0), 10);
                else
                    FirstTimeFlowHighlighter.Instance.Highlight(root.gameObject, new Vector2(-1f, 0), 10);
            } else if(SingletonBase<GameManager>.Instance.PlayerData.gamePhase == 6)
            {
                FirstTimeFlowHighlighter.Instance.ResetHighlight();
                FirstTimeFlowHighlighter.Instance.Highlight(FindNode(root, GameManager.Instance.PlayerData.LastSelectedNode[GameManager.Instance.activeTree]).gameObject, new Vector2(-1f, 0), 10);
            }
        }
	}

    /// <summary>
    /// Writes saved states only, so the screen updates on the next Show. Reward nodes are requested
    /// as Unlockable, which SetNodeState stores as Unlocked. Mission nodes become Done with their
    /// missions Played, and each node causes two saves.
    /// </summary>
    public void MarkAllMissionsDone(SportsNode node)
    {
        if (node.NType == TreeNodeDataObject.NodeType.RewardNode)
        {
            SetNodeState(node, NodeStateEnum.Unlockable);
        }
        else
        {
            SetNodeState(node, NodeStateEnum.Done);
            SetMissionState(node.DataId, MissionDataObject.MissionStateEnum.Played);
        }
        
        foreach (SportsNode n in node.NextNodes)
        {
            MarkAllMissionsDone(n);
        }
    }
}
