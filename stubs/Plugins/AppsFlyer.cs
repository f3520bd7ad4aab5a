// Stand-in for the AppsFlyer attribution SDK (global AppsFlyer): prints each event.
using System;

/// <summary>Attribution events.</summary>
public class AppsFlyer
{
    /// <summary>Tracks an event with a value.</summary>
    public static void trackEvent(string eventName, string eventValue) => Console.WriteLine("[AppsFlyer] trackEvent " + eventName + " " + eventValue);
}
