/*
 * Exercises the Football mission tree and King of the Hill through clicks on the Progression
 * screen and console calls that end matches. OpenTree seeds nodes 1 to 3 before boot and opens the
 * tree, and SelectAndClick picks a node and then a screen button. WhenGameLoads captures the match
 * settings at the moment the Game scene loads, because the checks run after play has begun. Match
 * results come from calling GameUI.EndMatch on the game canvas, followed by frames before the tree
 * is opened again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Node = Serializer.TreeNodeDataObject;

/// <summary>
/// The mission tree and King of the Hill: unlocking with tickets, starting a match and its result.
/// </summary>
public class MissionTreeTests
{
    private const string Screen = "Canvas/Progression/";
    /// <summary>
    /// Paths of the Progression screen and of the Football tree inside it.
    /// </summary>
    private const string Tree = Screen + "TreeView/FootballTree/";

    [Fact]
    public void UnlockingSpendsTheNodeCostAndUnlocksIt()
    {
        var data = OpenTree();
        SelectAndClick("Node2", "UnlockButton");
        // OpenTree leaves 5 tickets. Node2's cost of 2 brings them to 3, turns the node Unlocked
        // and shows the play button.
        Assert.Equal(3, data.tickets);
        Assert.Equal(Node.NodeStateEnum.Unlocked, data.NodeStates[2].NState);
        Assert.True(TestGame.Shown(Tree + "Node2/Unlocked"));
        Assert.True(TestGame.Shown(Screen + "PlayButton"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UnlockingWithoutEnoughTicketsChangesNothingAndOffersTickets()
    {
        var data = OpenTree();
        SelectAndClick("Node3", "UnlockButton");
        // Node3 costs 20, more than the 5 held, so tickets and state stay the same. The IAP popup
        // offers tickets at $0.99.
        Assert.Equal(5, data.tickets);
        Assert.Equal(Node.NodeStateEnum.Unlockable, data.NodeStates[3].NState);
        Assert.Equal("Out of tickets", SceneHelpers.Find("Canvas/Popups/Iap/Header").GetComponent<Text>().text);
        Assert.Equal("$0.99", SceneHelpers.Find("Canvas/Popups/Iap/Price").GetComponent<Text>().text);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UnlockButtonShowsTheCostOfTheSelectedNode()
    {
        OpenTree();
        TestGame.Click(Tree + "Node3", 2);
        // The cost text comes from the selected Node3, which costs 20.
        Assert.Equal("20", SceneHelpers.Find(Screen + "UnlockButton/Cost").GetComponent<Text>().text);
    }

    [Fact]
    public void NodeLeftWhileSelectedCanBeSelectedAgainAfterReturning()
    {
        OpenTree();
        // Node1 is left 0.1 s after its click, while it is still selected. After returning, a
        // click must open its popup and the play button again.
        TestGame.Click(Tree + "Node1", 0.1f);
        TestGame.Click(Screen + "BackButton");
        TestGame.Click("Canvas/MainMenu/Cards/Carousel/Football", 2);
        TestGame.Click(Tree + "Node1", 2);
        Assert.True(TestGame.Shown(Screen + "MissionPopup"));
        Assert.True(TestGame.Shown(Screen + "PlayButton"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlayingAMissionLoadsTheGameWithTheMissionsSettings()
    {
        var data = OpenTree();
        // The capture is hooked before the click, so it fires when the Game scene loads.
        MatchSettings atLoad = WhenGameLoads();
        SelectAndClick("Node1", "PlayButton");
        Assert.NotNull(SceneHelpers.Find("GameCanvas"));
        Assert.Null(SceneHelpers.Find("Canvas"));
        // Mission 101's settings: car 0, level 301, timer 60, FootballMission mode, and AI on
        // player 2 only.
        Assert.Equal((0, 301, 60, Utils.GameMode.FootballMission, false, true),
            (atLoad.p1Car, atLoad.level, atLoad.timer, atLoad.gameMode, atLoad.p1AIOn, atLoad.p2AIOn));
        // The played mission id 101 is stored, not the node id. The tree key Football_None records
        // node 1 as the last selected node.
        Assert.Equal(101, GameManager.Instance.missionThatWasPlayed);
        Assert.Equal(1, data.LastSelectedNode["Football_None"]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MissionWithoutItsOwnCarStartsOnlyWithAnOwnedCarFromTheCarSelection()
    {
        OpenTree(d =>
        {
            // offroad_sheriff is owned and node 2 is unlocked. Picking street_rocket, which is not
            // owned, and pressing Ok must leave the menu scene in place.
            d.openCarIds.Add((int)CarID.offroad_sheriff);
            d.NodeStates[2].NState = Node.NodeStateEnum.Unlocked;
        });
        MatchSettings atLoad = WhenGameLoads();
        SelectAndClick("Node2", "PlayButton");
        TestGame.Click("Canvas/Popups/CharacterSelect/Cars/street_rocket");
        TestGame.Click("Canvas/Popups/CharacterSelect/OkButton");
        Assert.Null(SceneHelpers.Find("GameCanvas"));

        TestGame.Click("Canvas/Popups/CharacterSelect/Cars/offroad_sheriff");
        TestGame.Click("Canvas/Popups/CharacterSelect/OkButton");
        Assert.NotNull(SceneHelpers.Find("GameCanvas"));
        // Player 1 gets the chosen car and player 2 car 1. The level is one of 302 or 303.
        Assert.Equal(((int)CarID.offroad_sheriff, 1), (atLoad.p1Car, atLoad.p2Car));
        Assert.Contains(atLoad.level, new[] { 302, 303 });
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void KingOfTheHillLoadsTheGameWithTheChallengesSettings()
    {
        TestGame.Start();
        // The day's challenge is read first, so its level list and timer can be compared with the
        // loaded settings.
        DailyKothChallenge koth = GameManager.Instance.kothChallengeManager.GetKothChallenge();
        MatchSettings atLoad = WhenGameLoads();
        TestGame.Click("Canvas/MainMenu/KingOfTheHillButton");
        TestGame.Click("Canvas/Popups/KingOfTheHill/OkButton");
        Assert.NotNull(SceneHelpers.Find("GameCanvas"));
        Assert.Contains(atLoad.level, koth.level);
        Assert.Equal((koth.timer, Utils.GameMode.FootballKoth), (atLoad.timer, atLoad.gameMode));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WonMissionMatchFinishesItsNodeAndOpensTheNextOnes()
    {
        // Winning mission 101 marks it Played, sets node 1 to Done and node 2 to Unlockable, and
        // draws Node3 as Unlockable.
        PlayTheFirstMission(true);
        var data = TestGame.Data;
        Assert.Equal(Serializer.MissionDataObject.MissionStateEnum.Played, data.MissionStates[101].MissionState);
        Assert.Equal(Node.NodeStateEnum.Done, data.NodeStates[1].NState);
        Assert.Equal(Node.NodeStateEnum.Unlockable, data.NodeStates[2].NState);
        Assert.True(TestGame.Shown(Tree + "Node3/Unlockable"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RewardAfterTwoMissionsOpensOnlyWhenBothAreDoneAndPaysOnce()
    {
        // One Played mission object is shared by both setups.
        var played = new Serializer.MissionDataObject(Serializer.MissionDataObject.MissionStateEnum.Played);
        var data = OpenTree(d =>
        {
            d.NodeStates[2].NState = Node.NodeStateEnum.Unlocked;
            d.MissionStates[102] = played;
        });
        // Node2, Unlocked with mission 102 Played, is Done after boot. Node4 stays Locked while
        // node 3 is only Unlockable.
        Assert.Equal(Node.NodeStateEnum.Done, data.NodeStates[2].NState);
        Assert.True(TestGame.Shown(Tree + "Node4/Locked"));
        Assert.Equal(Node.NodeStateEnum.Locked, data.NodeStates[4].NState);

        data = OpenTree(d =>
        {
            d.NodeStates[2].NState = Node.NodeStateEnum.Unlocked;
            d.NodeStates[3].NState = Node.NodeStateEnum.Done;
            d.MissionStates[102] = played;
        });
        // With nodes 2 and 3 both done, Node4 shows as Unlocked. Clicking it pays 100 coins and 2
        // tickets and shows the coins dialog.
        Assert.True(TestGame.Shown(Tree + "Node4/Unlocked"));
        (int coins, int tickets) = (data.coins, data.tickets);
        TestGame.Click(Tree + "Node4", 3);
        Assert.Equal((coins + 100, tickets + 2), (data.coins, data.tickets));
        Assert.True(TestGame.Shown("Canvas/Dialogs/CoinsPurchasedDialog(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LostMissionMatchLeavesTheMissionToPlayAgain()
    {
        PlayTheFirstMission(false);
        var data = TestGame.Data;
        // A lost match leaves node 1 Unlocked and node 2 Locked, and node 1 can still be played.
        Assert.Equal(Node.NodeStateEnum.Unlocked, data.NodeStates[1].NState);
        Assert.Equal(Node.NodeStateEnum.Locked, data.NodeStates[2].NState);
        TestGame.Click(Tree + "Node1", 2);
        Assert.True(TestGame.Shown(Screen + "PlayButton"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void KingOfTheHillMatchKeepsTheBestScoreAndThePopupShowsIt()
    {
        TestGame.Start();
        DailyKothChallenge koth = GameManager.Instance.kothChallengeManager.GetKothChallenge();
        PlayKingOfTheHill(3);
        // The second score is worse than 3: 5 when a lower time wins, 1 otherwise. The stored best
        // must stay 3.
        PlayKingOfTheHill(koth.scoreIsTime ? 5 : 1);
        Assert.Equal(3, TestGame.Data.currentKothScore);
        TestGame.Click("Canvas/MainMenu/KingOfTheHillButton");
        string shown = SceneHelpers.Find("Canvas/Popups/KingOfTheHill/Price").GetComponent<Text>().text;
        // The popup must show the manager's formatted best score, not a bare dash.
        Assert.Equal(GameManager.Instance.kothChallengeManager.CurrentKothScoreToText(), shown);
        Assert.NotEqual("-", shown);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PauseStopsGameTimeUntilResumed()
    {
        TestGame.Start();
        TestGame.Click("Canvas/MainMenu/KingOfTheHillButton");
        TestGame.Click("Canvas/Popups/KingOfTheHill/OkButton");
        TestGame.Click("GameCanvas/PauseButton");
        // Pausing sets timeScale to 0 and shows the panel. Resuming restores 1 and hides the
        // panel.
        Assert.Equal((0f, true), (Time.timeScale, TestGame.Shown("GameCanvas/PausePanel")));
        TestGame.Click("GameCanvas/PausePanel/ResumeButton");
        Assert.Equal((1f, false), (Time.timeScale, TestGame.Shown("GameCanvas/PausePanel")));
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// A new player plays the Football tree's first mission, the match ends won or lost, and the
    /// tree is opened again.
    /// </summary>
    private static void PlayTheFirstMission(bool won)
    {
        TestGame.Start();
        TestGame.Click("Canvas/MainMenu/Cards/Carousel/Football", 2);
        SelectAndClick("Node1", "PlayButton");
        // bool.ToString writes won as True or False, and the score passed is 0.
        Commands.Run("call GameCanvas GameUI.EndMatch " + won + " 0");
        // Two seconds of frames pass before the Football card is clicked again on the main menu.
        TestGame.Frames(2);
        TestGame.Click("Canvas/MainMenu/Cards/Carousel/Football", 3);
    }

    private static void PlayKingOfTheHill(int score)
    {
        TestGame.Click("Canvas/MainMenu/KingOfTheHillButton");
        TestGame.Click("Canvas/Popups/KingOfTheHill/OkButton");
        // Always a won match, with the given score.
        Commands.Run("call GameCanvas GameUI.EndMatch true " + score);
        TestGame.Frames(2);
    }

    /// <summary>
    /// The Football tree with mission 101 done and missions 102 (2 tickets) and 103 (20) unlockable.
    /// </summary>
    private static Serializer.PlayerDataObject OpenTree(System.Action<Serializer.PlayerDataObject> setup = null)
    {
        // Missions 101 to 103 are seeded on nodes 1 to 3 before boot. setup runs afterwards, so a
        // test can override these states.
        var data = TestGame.Start(d =>
        {
            d.NodeStates[1] = new Node(1, Node.NodeType.MissionNode, Node.NodeStateEnum.Unlocked, 101);
            d.NodeStates[2] = new Node(2, Node.NodeType.MissionNode, Node.NodeStateEnum.Unlockable, 102);
            d.NodeStates[3] = new Node(3, Node.NodeType.MissionNode, Node.NodeStateEnum.Unlockable, 103);
            setup?.Invoke(d);
        });
        TestGame.Click("Canvas/MainMenu/Cards/Carousel/Football", 2);
        return data;
    }

    private static void SelectAndClick(string node, string button)
    {
        TestGame.Click(Tree + node, 2);
        TestGame.Click(Screen + button);
    }

    /// <summary>
    /// A copy of the match settings as they are when the Game scene is built.
    /// </summary>
    private static MatchSettings WhenGameLoads()
    {
        MatchSettings copy = new MatchSettings();
        // Fields are copied into a separate object, so the assertions see the values from load
        // time even if the live settings change later. The handler stays subscribed.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            MatchSettings live = GameManager.Instance.matchSettings;
            (copy.p1Car, copy.p2Car, copy.level, copy.timer, copy.gameMode, copy.p1AIOn, copy.p2AIOn) =
                (live.p1Car, live.p2Car, live.level, live.timer, live.gameMode, live.p1AIOn, live.p2AIOn);
        };
        return copy;
    }
}
