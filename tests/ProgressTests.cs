/*
 * Checks daily rewards, notification prompts and scheduling, ticket claims and refill, the save
 * file, and an analytics event sent to Firebase. Each test boots with TestGame.Start, often after
 * editing the player data. It then runs frames, clicks, or calls component methods by object name
 * through Commands.Run. Results are read from the player data object Start returns, from UI text,
 * or from the recorded lists LocalNotificationAndroid.Scheduled and
 * FirebaseAnalytics.LoggedEvents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Daily rewards, notifications, tickets, saving and analytics.
/// </summary>
public class ProgressTests
{
    private const string Daily = "Canvas/DailyRewardPopup/";

    [Fact]
    public void DailyRewardOfACoinDayPaysItsCoins()
    {
        var data = TestGame.Start();
        // Day 7 is a coin day. Coins are 200 at 0.5 s and 525 by 3 s, a payout of 325 that matches
        // the 325 listed for day 7.
        OpenDailyReward(7);
        TestGame.Frames(0.5f);
        Assert.Equal(200, data.coins);
        TestGame.Frames(2.5f);
        Assert.Equal(525, data.coins);
        Assert.Equal(new[] { "6", "7", "8", "9", "10" }, Labels("NextDays", "DayLabel"));
        Assert.Equal(new[] { "300", "325", "350", "375", "?" }, Labels("NextDays", "RewardLabel"));
        // Day 7 sits in the second of the five slots, and that slot is checked off.
        Assert.True(SceneHelpers.Find(Daily + "NextDays/Day2/CheckMark").GetComponent<Image>().enabled);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DailyRewardOfAFifthDayGivesALockedItemOrCoinsWhenNothingIsLocked()
    {
        // After day 10 the counts of open cars, levels and helmets must add up to 3, with helmet 1
        // owned beforehand.
        var data = TestGame.Start(d => d.openHelmetIds.Add(1));
        OpenDailyReward(10);
        TestGame.Frames(1);
        Assert.Equal(3, data.openCarIds.Count + data.openLevelIds.Count + data.openHelmetIds.Count);
        Assert.Equal("You got", SceneHelpers.Find("Canvas/Popups/WinPopup/Header").GetComponent<Text>().text);
        TestGame.Frames(3);
        Assert.False(TestGame.Shown("Canvas/Popups/WinPopup"));
        // By then the win popup is gone and the animated panel has moved on to days 11 to 15.
        Assert.Equal(new[] { "11", "12", "13", "14", "15" }, Labels("NextDaysAnimated", "DayLabel"));
        TestGame.Click(Daily + "CloseButton");

        // Every car and level id, plus helmet 1, is opened so that nothing is left locked. Day 15
        // then pays coins instead, ending at 700, with the coin shower popup.
        data.openCarIds.UnionWith(Enum.GetValues(typeof(CarID)).Cast<int>());
        data.openLevelIds.UnionWith(Enum.GetValues(typeof(LevelID)).Cast<int>());
        data.openHelmetIds.Add(1);
        OpenDailyReward(15);
        TestGame.Frames(1);
        Assert.Equal(700, data.coins);
        Assert.True(TestGame.Shown("Canvas/Popups/TextWithCoinShowerPopup"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DueDailyRewardOpensAtTheMainMenuOnceAndPaysTheNextDay()
    {
        var data = TestGame.Start(d =>
        {
            d.dailyRewardDay = 2;
            // A reward that came due a minute ago on day 2 opens on boot. The day becomes 3, coins
            // become 400, and the next reward time moves more than 23 h ahead.
            d.nextDailyRewardTime = DateTime.Now.AddMinutes(-1);
        });
        TestGame.Frames(3);
        Assert.Equal((3, 400), (data.dailyRewardDay, data.coins));
        Assert.True(data.nextDailyRewardTime > DateTime.Now.AddHours(23));
        TestGame.Click(Daily + "CloseButton");
        TestGame.Click("Canvas/MainMenu/Cards/Carousel/Football");
        // Returning to the main menu must neither reopen the popup nor pay again.
        TestGame.Click("Canvas/Progression/BackButton", 3);
        Assert.False(TestGame.Shown(Daily));
        Assert.Equal((3, 400), (data.dailyRewardDay, data.coins));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DailyRewardCoinsAreKeptWhenThePlayerQuitsRightAfter()
    {
        // default(DateTime) is DateTime.MinValue, so a reward is due at once. The host quits one
        // frame later, and the restart must still hold day 1 and 300 coins with no popup.
        TestGame.Start(d => d.nextDailyRewardTime = default(DateTime));
        TestGame.Frames(1);
        Host.Quit();
        var data = TestGame.Restart();
        Assert.Equal((1, 300), (data.dailyRewardDay, data.coins));
        Assert.False(TestGame.Shown(Daily));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NotificationsAreAskedAtTheMainMenuAndScheduledAnewWhenThePlayerLeaves()
    {
        TestGame.Start(d =>
        {
            // With 2 tickets, the earliest notification after Yes is 3600 s away. Raising tickets
            // to 4 before quitting schedules three, the earliest at 1200 s.
            d.tickets = 2;
            d.pushNotificationTurnedDown = default(DateTime);
        });
        TestGame.Click("Canvas/Dialogs/NotificationDialog(Clone)/Window/YesButton");
        Assert.Equal(3600, LocalNotificationAndroid.Scheduled.Min(n => n.DelaySeconds));
        TestGame.Data.tickets = 4;
        Host.Quit();
        Assert.Equal(3, LocalNotificationAndroid.Scheduled.Count);
        Assert.Equal(1200, LocalNotificationAndroid.Scheduled.Min(n => n.DelaySeconds));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NotificationsAreAskedAfterTheFirstTimeFlowAndYesSchedulesThemOnce()
    {
        var data = TestGame.Start(d =>
        {
            d.tickets = 2;
            // The question is not asked while the first time flow is unfinished, and it is asked
            // once the flow is done.
            d.FirstTimeFlowDone = false;
            d.pushNotificationTurnedDown = default(DateTime);
        });
        Assert.False(AskNotifications());
        data.FirstTimeFlowDone = true;
        Assert.True(AskNotifications());
        TestGame.Click("Canvas/Dialogs/NotificationDialog(Clone)/Window/YesButton");

        Assert.Equal(3, LocalNotificationAndroid.Scheduled.Select(n => n.Id).Distinct().Count());
        // 3600, 172800 and 604800 seconds are 1 hour, 2 days and 7 days. After Yes the question is
        // not asked again.
        Assert.Equal(new long[] { 3600, 172800, 604800 }, LocalNotificationAndroid.Scheduled.Select(n => n.DelaySeconds).OrderBy(d => d));
        Assert.False(AskNotifications());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RefusedNotificationsAreNotAskedAgainWithinFiveDays()
    {
        var data = TestGame.Start();
        data.pushNotificationTurnedDown = default(DateTime);
        Assert.True(AskNotifications());
        // No schedules nothing and suppresses the question. A refusal six days old allows it
        // again.
        TestGame.Click("Canvas/Dialogs/NotificationDialog(Clone)/Window/NoButton");
        Assert.Empty(LocalNotificationAndroid.Scheduled);
        Assert.False(AskNotifications());

        data.pushNotificationTurnedDown = DateTime.Now.AddDays(-6);
        Assert.True(AskNotifications());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DebugNotificationTakesItsOwnIdFromTheSharedCounter()
    {
        TestGame.Start(d => d.tickets = 2);
        try
        {
            // isDebugBuild is reset in finally so it cannot leak into later tests. While it is
            // set, Yes schedules a fourth distinct id.
            Debug.isDebugBuild = true;
            Assert.True(AskNotifications());
            TestGame.Click("Canvas/Dialogs/NotificationDialog(Clone)/Window/YesButton");
            Assert.Equal(4, LocalNotificationAndroid.Scheduled.Select(n => n.Id).Distinct().Count());
        }
        finally
        {
            Debug.isDebugBuild = false;
        }
    }

    [Fact]
    public void DailyTicketsButtonClaimsTheHandedOutTicketsAndTheFlowMovesOn()
    {
        var data = TestGame.Start(phase: 7);
        // Starting at phase 7 leaves the player at phase 8 with 3 unclaimed tickets shown on the
        // badge. Claiming moves to phase 9, clears the unclaimed count and leaves 8 tickets.
        Assert.Equal((8, 3), (data.gamePhase, data.UnclaimedTickets));
        Assert.Equal("3", SceneHelpers.Find("Canvas/MainMenu/DailyTicketsButton/Badge/Count").GetComponent<Text>().text);
        TestGame.Click("Canvas/MainMenu/DailyTicketsButton");
        Assert.Equal((9, 0, 8), (data.gamePhase, data.UnclaimedTickets, data.tickets));
        Assert.False(TestGame.Shown("Canvas/MainMenu/DailyTicketsButton/Badge"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TicketsRefillOverTimeUpToMaxTickets()
    {
        var data = TestGame.Start(d =>
        {
            d.tickets = 1;
            // 1 ticket with the last one 50 minutes ago becomes 3 at boot. Ten hours back, tickets
            // stop at 5.
            d.LastTicketTime = DateTime.Now.AddMinutes(-50);
        });
        Assert.Equal(3, data.tickets);
        data.LastTicketTime = DateTime.Now.AddHours(-10);
        TestGame.Frames(0.1f);
        Assert.Equal(5, data.tickets);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SaveIsWrittenAtTheEndOfTheFrameAndLoadedByTheNextStart()
    {
        var data = TestGame.Start();
        string path = Path.Combine(Application.persistentDataPath, "playerdata.json");
        data.coins = 777;
        data.openCarIds.Add(2);
        data.ShownBobbleheadMessages[1] = 2;
        data.CustomOutfits["0_p1"] = new SportsCustomOutfit();
        data.CustomOutfits["0_p1"].SkinsetGroupToSkinsetID[SkinGroups.Helmet] = "rookie_racer_cap";
        GameManager.Instance.SaveGame();
        // SaveGame alone leaves the file without the new coins. The write only shows up after
        // Frames(0) runs.
        Assert.DoesNotContain("\"coins\":777", File.ReadAllText(path));
        TestGame.Frames(0);
        Assert.Contains("\"coins\":777", File.ReadAllText(path));

        // The restart reads back coins, the added car next to car 0, the tip count and the helmet
        // skin.
        data = TestGame.Restart();
        Assert.Equal(777, data.coins);
        Assert.Equal(new[] { 0, 2 }, data.openCarIds.OrderBy(id => id));
        Assert.Equal(2, data.ShownBobbleheadMessages[1]);
        Assert.Equal("rookie_racer_cap", data.CustomOutfits["0_p1"].SkinsetGroupToSkinsetID[SkinGroups.Helmet]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FiveSegmentEventWithAValueSendsTheValueToFirebase()
    {
        TestGame.Start();
        // MissionSkipped is sent under the name ChallengeSkipped. Parameters keep their order, and
        // value is renamed Value and sent as the double 12.0.
        AnalyticsManager.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.MissionSkipped,
            new Dictionary<string, string> { { "Level", "3" }, { "Mode", "AI" }, { "value", "12" } });
        var sent = FirebaseAnalytics.LoggedEvents.Last();
        Assert.Equal("ChallengeSkipped", sent.Name);
        Assert.Equal(new object[] { "Level", "3", "Mode", "AI", "Value", 12.0 }, sent.Parameters.SelectMany(p => new[] { p.Name, p.Value }));
    }

    private static void OpenDailyReward(int day)
    {
        // Trimming the slash turns the path into the popup's object name. Init gets the day and a
        // fixed time, and the object is then activated.
        Commands.Run("call " + Daily.TrimEnd('/') + " DailyRewardPopup.Init " + day + " 2030-01-01T00:00:00");
        Commands.Run("call " + Daily.TrimEnd('/') + " GameObject.SetActive true");
    }

    private static string[] Labels(string panel, string label)
    {
        // Reads one label's text from each of the five slots, Day1 to Day5.
        return Enumerable.Range(1, 5).Select(day => SceneHelpers.Find(Daily + panel + "/Day" + day + "/" + label).GetComponent<Text>().text).ToArray();
    }

    /// <summary>
    /// Asks for notifications; whether the question was shown.
    /// </summary>
    private static bool AskNotifications()
    {
        Commands.Run("call NotificationHandler.AskNotifications");
        // The dialog's presence is checked before any frame runs, and half a second passes before
        // returning.
        bool asked = UnityEngine.Object.FindObjectOfType<NotificationDialog>() != null;
        TestGame.Frames(0.5f);
        return asked;
    }
}
