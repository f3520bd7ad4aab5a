using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NewIAPSetup;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The tests share one static engine (the Unity stand-in), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start of the game: the Main scene built by the example's scene code, then frames.
/// </summary>
public class BootTests
{
    [Fact]
    public void MainSceneStartsEveryManagerAndShowsTheMainMenu()
    {
        Environment.SetEnvironmentVariable("PROGRAM_DATA_DIR", Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N")));
        Host.Reset();
        StoreStandIn.Reset();
        PlayFabStandIn.Reset();

        MainScene.Build();
        for (int frame = 0; frame < 120; frame++)
        {
            Host.RunFrame(1f / 60f);
        }

        BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
        var wrappers = (IList<IAnalyticsWrapper>)typeof(AnalyticsManager).GetField("_analytics", hidden).GetValue(AnalyticsManager.Instance);
        Assert.Equal(2, wrappers.Count);
        var unlocked = (HashSet<PrizeMachineObject>)typeof(ContentProvider).GetField("UnlockedObjects", hidden).GetValue(ContentProvider.Instance);
        Assert.Equal(new[] { "Character:rookie_racer" }, unlocked.Select(prize => prize.GetPrize()));
        Assert.True(GameManager.Instance.PlayfabManager.Initialized);
        Assert.True(IAPManager.Instance.IsInit());
        Assert.Equal("$1.99", IAPManager.Instance.GetPriceAndCurrency("sku_starter_bundle"));
        Assert.Contains(StoreStandIn.Calls, call => call.Method == "Initialize");

        Assert.True(SceneHelpers.Find("Canvas/MainMenu").activeInHierarchy);
        Assert.True(SceneHelpers.Find("Canvas/MainMenu/Cards").activeInHierarchy);
        foreach (string screen in new[] { "CarSelection", "Progression", "Casino", "Shop" })
        {
            Assert.False(SceneHelpers.Find("Canvas/" + screen).activeSelf, screen);
        }
        Assert.Contains("Football [button]", Commands.Run("show Canvas/MainMenu/Cards"));
        Assert.Empty(Host.Exceptions);
    }
}
