// Stand-in for the AppsFlyer attribution SDK (global AppsFlyer): records and prints each event.
using System;
using System.Collections.Generic;

/// <summary>Attribution events; every event is kept in <see cref="TrackedEvents"/>.</summary>
public class AppsFlyer
{
    /// <summary>Every event tracked, with its value.</summary>
    public static readonly List<(string EventName, string EventValue)> TrackedEvents = new List<(string EventName, string EventValue)>();

    /// <summary>Tracks an event with a value.</summary>
    public static void trackEvent(string eventName, string eventValue)
    {
        TrackedEvents.Add((eventName, eventValue));
        Console.WriteLine("[AppsFlyer] trackEvent " + eventName + " " + eventValue);
    }
}
