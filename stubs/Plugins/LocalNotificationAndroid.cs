// Stand-in for the Android local-notification plugin (global LocalNotificationAndroid): keeps the scheduled notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Schedules and cancels device notifications; the scheduled ones are in <see cref="Scheduled"/>.</summary>
public class LocalNotificationAndroid
{
    /// <summary>A scheduled notification.</summary>
    public class Notification
    {
        /// <summary>Its id; a new one with the same id replaces it.</summary>
        public int Id;
        /// <summary>Seconds from scheduling to showing.</summary>
        public long DelaySeconds;
    }

    /// <summary>The notifications scheduled and not cancelled.</summary>
    public static readonly List<Notification> Scheduled = new List<Notification>();

    /// <summary>Schedules a notification <paramref name="delaySeconds"/> from now, replacing one with the same id.</summary>
    public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Scheduled.Add(new Notification { Id = id, DelaySeconds = delaySeconds });
        Console.WriteLine("[Notifications] scheduled " + id + " in " + delaySeconds + " s: " + title + " - " + message);
    }

    /// <summary>Cancels the notification with this id.</summary>
    public static void CancelNotification(int id)
    {
        int removed = Scheduled.RemoveAll(n => n.Id == id);
        Console.WriteLine("[Notifications] cancelled " + id + (removed == 0 ? " (none scheduled)" : ""));
    }
}
