using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Node = Serializer.TreeNodeDataObject;

/// <summary>
/// The mission tree and King of the Hill: unlocking with tickets and starting a match.
/// </summary>
public class MissionTreeTests
{
    private const string Screen = "Canvas/Progression/";
    private const string Tree = Screen + "TreeView/FootballTree/";

    [Fact]
    public void UnlockingSpendsTheNodeCostAndUnlocksIt()
    {
        var data = OpenTree();
        SelectAndClick("Node2", "UnlockButton");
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
        Assert.Equal("20", SceneHelpers.Find(Screen + "UnlockButton/Cost").GetComponent<Text>().text);
    }

    [Fact]
    public void NodeLeftWhileSelectedCanBeSelectedAgainAfterReturning()
    {
        OpenTree();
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
        MatchSettings atLoad = WhenGameLoads();
        SelectAndClick("Node1", "PlayButton");
        Assert.NotNull(SceneHelpers.Find("GameCanvas"));
        Assert.Null(SceneHelpers.Find("Canvas"));
        Assert.Equal((0, 301, 60, Utils.GameMode.FootballMission, false, true),
            (atLoad.p1Car, atLoad.level, atLoad.timer, atLoad.gameMode, atLoad.p1AIOn, atLoad.p2AIOn));
        Assert.Equal(101, GameManager.Instance.missionThatWasPlayed);
        Assert.Equal(1, data.LastSelectedNode["Football_None"]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MissionWithoutItsOwnCarStartsOnlyWithAnOwnedCarFromTheCarSelection()
    {
        OpenTree(d =>
        {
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
        Assert.Equal(((int)CarID.offroad_sheriff, 1), (atLoad.p1Car, atLoad.p2Car));
        Assert.Contains(atLoad.level, new[] { 302, 303 });
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void KingOfTheHillLoadsTheGameWithTheChallengesSettings()
    {
        TestGame.Start();
        DailyKothChallenge koth = GameManager.Instance.kothChallengeManager.GetKothChallenge();
        MatchSettings atLoad = WhenGameLoads();
        TestGame.Click("Canvas/MainMenu/KingOfTheHillButton");
        TestGame.Click("Canvas/Popups/KingOfTheHill/OkButton");
        Assert.NotNull(SceneHelpers.Find("GameCanvas"));
        Assert.Contains(atLoad.level, koth.level);
        Assert.Equal((koth.timer, Utils.GameMode.FootballKoth), (atLoad.timer, atLoad.gameMode));
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// The Football tree with mission 101 done and missions 102 (2 tickets) and 103 (20) unlockable.
    /// </summary>
    private static Serializer.PlayerDataObject OpenTree(System.Action<Serializer.PlayerDataObject> setup = null)
    {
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
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            MatchSettings live = GameManager.Instance.matchSettings;
            (copy.p1Car, copy.p2Car, copy.level, copy.timer, copy.gameMode, copy.p1AIOn, copy.p2AIOn) =
                (live.p1Car, live.p2Car, live.level, live.timer, live.gameMode, live.p1AIOn, live.p2AIOn);
        };
        return copy;
    }
}
