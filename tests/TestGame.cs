using System;
using System.IO;
using Firebase.Analytics;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The tests share one static engine (the Unity stand-in), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the tests need it: a fresh data folder and engine, the Main scene built by
/// the example's scene code, then frames.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// A new player at the given first-time-flow phase (30: the flow is done), whose daily reward
    /// is not due and who has just turned notifications down, changed by setup before the first
    /// frame, then two seconds of frames.
    /// </summary>
    public static Serializer.PlayerDataObject Start(Action<Serializer.PlayerDataObject> setup = null, int phase = 30)
    {
        Debug.isDebugBuild = false;
        StoreStandIn.Reset();
        PlayFabStandIn.Reset();
        LocalNotificationAndroid.Scheduled.Clear();
        FirebaseAnalytics.LoggedEvents.Clear();
        Host.Reset();
        string old = Environment.GetEnvironmentVariable("PROGRAM_DATA_DIR");
        if (old != null && Path.GetFileName(old).StartsWith("tests-") && Directory.Exists(old))
        {
            Directory.Delete(old, true);
        }
        Environment.SetEnvironmentVariable("PROGRAM_DATA_DIR", Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N")));
        MainScene.Build();
        Data.gamePhase = phase;
        Data.FirstTimeFlowDone = phase >= 30;
        Data.nextDailyRewardTime = DateTime.Now.AddDays(1);
        Data.pushNotificationTurnedDown = DateTime.Now;
        setup?.Invoke(Data);
        Frames(2);
        return Data;
    }

    /// <summary>
    /// Starts again from what was saved, as a new launch does; setup as in Start.
    /// </summary>
    public static Serializer.PlayerDataObject Restart(Action<Serializer.PlayerDataObject> setup = null)
    {
        Host.Reset();
        MainScene.Build();
        setup?.Invoke(Data);
        Frames(2);
        return Data;
    }

    /// <summary>
    /// The live player data.
    /// </summary>
    public static Serializer.PlayerDataObject Data => GameManager.Instance.PlayerData;

    /// <summary>
    /// Runs frames of 1/60 s for that many seconds of game time.
    /// </summary>
    public static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 60)); i++)
        {
            Host.RunFrame(1f / 60f);
        }
    }

    /// <summary>
    /// Clicks the object at the path as a player does, then lets the given time pass.
    /// </summary>
    public static void Click(string path, float thenSeconds = 1)
    {
        Commands.Run("click " + path);
        Frames(thenSeconds);
    }

    /// <summary>
    /// Presses a button found by component (for objects whose path is not unique).
    /// </summary>
    public static void Press(Component target, float thenSeconds = 1)
    {
        InputModule.Perform(() => target.GetComponent<Button>().onClick.Invoke());
        Frames(thenSeconds);
    }

    /// <summary>
    /// Whether the object at the path is shown.
    /// </summary>
    public static bool Shown(string path)
    {
        GameObject go = SceneHelpers.Find(path);
        return go != null && go.activeInHierarchy;
    }
}
