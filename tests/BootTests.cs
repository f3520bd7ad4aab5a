/*
 * Boots a new game at phase 0 and checks that every manager finished its setup and that only the
 * main menu's sport cards are on screen. The managers' private fields are read by reflection, so
 * if a field is renamed, GetField returns null and the test fails with a null reference instead of
 * an assertion message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The start of the game: the Main scene built by the example's scene code, then frames.
/// </summary>
public class BootTests
{
    [Fact]
    public void MainSceneStartsEveryManagerAndShowsTheMainMenu()
    {
        TestGame.Start(phase: 0);

        BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
        // Two analytics wrappers must be registered in the private _analytics list.
        var wrappers = (IList<IAnalyticsWrapper>)typeof(AnalyticsManager).GetField("_analytics", hidden).GetValue(AnalyticsManager.Instance);
        Assert.Equal(2, wrappers.Count);
        var unlocked = (HashSet<PrizeMachineObject>)typeof(ContentProvider).GetField("UnlockedObjects", hidden).GetValue(ContentProvider.Instance);
        // A new player has exactly one unlocked prize, the rookie racer character, compared by its
        // prize string.
        Assert.Equal(new[] { "Character:rookie_racer" }, unlocked.Select(prize => prize.GetPrize()));
        Assert.True(GameManager.Instance.PlayfabManager.Initialized);
        Assert.True(IAPManager.Instance.IsInit());
        Assert.Equal("$1.99", IAPManager.Instance.GetPriceAndCurrency("sku_starter_bundle"));
        // The store's recorded calls must include Initialize, which shows that IAP setup reached
        // the store.
        Assert.Contains(StoreStandIn.Calls, call => call.Method == "Initialize");

        Assert.True(TestGame.Shown("Canvas/MainMenu/Cards"));
        foreach (string screen in new[] { "CarSelection", "Progression", "Casino", "Shop" })
        {
            // Each other screen must be inactive itself, not only hidden by a parent. The screen
            // name is passed as the failure message.
            Assert.False(SceneHelpers.Find("Canvas/" + screen).activeSelf, screen);
        }
        Assert.Contains("Football [button]", Commands.Run("show Canvas/MainMenu/Cards"));
        Assert.Empty(Host.Exceptions);
    }
}
