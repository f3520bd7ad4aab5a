/*
 * Asks the player once for permission to send notifications. After consent it schedules local
 * Android notifications for ticket refill, a two-day reminder and a one-week reminder, plus a
 * one-minute test in debug builds. Scheduled ids are kept in PlayerData.notificationIDs, keyed by
 * enum name, with -1 meaning none. The max_id entry is a counter that each scheduler increments to
 * get a fresh id. SetAllNotifications does nothing until permission has been asked and the
 * UseNotifications preference is not -1.
 */
using System;
using UnityEngine;

public static class NotificationHandler
{
    /// <summary>
    /// max_id is a counter key, not a notification; SetSpecificNotification has no case for it.
    /// </summary>
    public enum SportsNotifications
    {
        max_id = 0,
        tickets,
        two_day_notice,
        week_notice,
        debug
    }

    /// <summary>
    /// Returns early until the first-time flow is done, when the preference is -1, or once
    /// permission has been asked. In release builds a declined prompt comes back only after more
    /// than 5 days: declined 5.5 days ago asks again, exactly 5 days does not.
    /// </summary>
    public static void AskNotifications()
    {
        if (!SingletonBase<GameManager>.Instance.PlayerData.FirstTimeFlowDone)
        {
            // Wait for first time flow to be done
            return;
        }
        // PlayerPrefs.GetInt returns 0 for a missing key, so only an explicit -1 blocks the
        // prompt.
        if (PlayerPrefs.GetInt("UseNotifications") == -1)
        {
            // Notifications deactivated or not allowed - cannot show any notification
            return;
        }
        if (SingletonBase<GameManager>.Instance.PlayerData.pushNotificationPermissionAsked)
        {
            // Already asked, only once!
            return;
        }

        bool askNow = false;
        if (Debug.isDebugBuild)
        {
            // Always ask in debug builds
            askNow = true;
        }
        else
        {
            // Ask again if previously cancelled after 5 days
            if ((SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().Subtract(SingletonBase<GameManager>.Instance.PlayerData.pushNotificationTurnedDown).TotalDays > 5))
            {
                askNow = true;
            }
        }
        if (askNow)
        {
            // Show notification dialog
            var NotificationDialog = SingletonBase<DialogManager>.Instance.GetDialog<NotificationDialog>();
            // The yes branch sets the asked flag before calling SetAllNotifications. This order is
            // needed because CanShowNotifications returns false until that flag is true.
            NotificationDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("ask_notifications_tickets"), () => 
                {
                    // If "yes": Do not ask again
                    SingletonBase<GameManager>.Instance.PlayerData.pushNotificationPermissionAsked = true;
                    SingletonBase<GameManager>.Instance.SaveGame();

                    // Apply the notifications that would have been shown

                    SetAllNotifications();
                },
                () =>
                {
                    // If "no", they can be asked in 5 days
                    SingletonBase<GameManager>.Instance.PlayerData.pushNotificationTurnedDown = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
                    // The decline time stored just above is what the 5-day check measures from.
                    SingletonBase<GameManager>.Instance.SaveGame();
                }
            ); 
                
        }
    }

    /// <summary>
    /// Order matters: Register creates missing keys so Clear can index every name, Clear cancels
    /// the previous ids, then Apply schedules new ones and the result is saved.
    /// </summary>
    public static void SetAllNotifications()
    {
        if (CanShowNotifications())
        {
            RegisterForNotifications();
            ClearAllOldNotifications();
            ApplyAllNotifications();
            SingletonBase<GameManager>.Instance.SaveGame();
        }
    }

    public static void UpdateSpecificNotification(SportsNotifications notif)
    {
    }

    /// <summary>
    /// Adds a -1 entry for each enum name not yet present, including max_id, whose first increment
    /// then gives id 0.
    /// </summary>
    private static void RegisterForNotifications()
    {
        var enums = Enum.GetNames(typeof(SportsNotifications));
        for (int i = 0; i < enums.Length; i++)
        {
            if (!SingletonBase<GameManager>.Instance.PlayerData.notificationIDs.ContainsKey(enums[i]))
            {
                SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[enums[i]] = -1;
            }
        }
    }

    /// <summary>
    /// max_id is also in this loop, so once any id has been issued the counter itself goes back to
    /// -1, and numbering restarts at 0 on the next apply. Example: after tickets, two-day and week
    /// got 0, 1 and 2, max_id holds 2 and is reset as well.
    /// </summary>
    private static void ClearAllOldNotifications()
    {
        var enums = Enum.GetNames(typeof(SportsNotifications));
        for (int i = 0; i < enums.Length; i++)
        {
            // Every scheduled ID (0 and up) is cancelled, and each is reset to -1 afterwards.
            if (SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[enums[i]] >= 0)
            {
                LocalNotificationAndroid.CancelNotification(SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[enums[i]]);
                SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[enums[i]] = -1;
            }
        }
    }

    /// <summary>
    /// Goes through the enum values in declaration order, so ids are issued to tickets, two-day,
    /// week, then debug. When tickets are skipped, the two-day reminder gets the first id.
    /// </summary>
    private static void ApplyAllNotifications()
    {
        var enums = Enum.GetValues(typeof(SportsNotifications));
        for (int i = 0; i < enums.Length; i++)
        {
            SetSpecificNotification((SportsNotifications)enums.GetValue(i));
        }
    }

    private static void SetSpecificNotification(SportsNotifications notif)
    {
        switch (notif)
        {
            case SportsNotifications.tickets:
                SetTicketNotification();
                break;
            case SportsNotifications.two_day_notice:
                SetTwoDayNotification();
                break;
            case SportsNotifications.week_notice:
                SetWeekNotification();
                break;
            case SportsNotifications.debug:
                if (Debug.isDebugBuild)
                {
                    SetDebugNotification();
                }
                break;
        }
    }

    /// <summary>
    /// Both checks must pass: the preference is not -1, and the asked flag is set, which the yes
    /// answer in AskNotifications does.
    /// </summary>
    private static bool CanShowNotifications()
    {
        if (PlayerPrefs.GetInt("UseNotifications") == -1)
        {
            // Notifications deactivated - but user can be asked
            return false;
        }
        if (!SingletonBase<GameManager>.Instance.PlayerData.pushNotificationPermissionAsked)
        {
            // Notifications settings not asked yet
            return false;
        }
        // Already checked everything
        return true;
    }

    #region New Notifications

    /// <summary>
    /// Test notification due in one minute, sent as 60 seconds; its id comes from the max_id
    /// counter like every other scheduler.
    /// </summary>
    private static void SetDebugNotification()
    {
        DateTime CurrentTime = SingletonBase<GameManager>.Instance.GetServerTime();
        int MinutesToRefill = 1;

        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()]++;

        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.debug.ToString()] = SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()];
        
        LocalNotificationAndroid.SendNotification(SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.debug.ToString()], MinutesToRefill * 60,
                                                  "DriveAhead! Sports",
                                                  "Notifications are working!", new Color32(0, 0, 0, 0),
                                                  true, true, true, string.Empty);

        Debug.Log("Adding Notification for Debug to " + MinutesToRefill.ToString() + " Minutes for ID: " + SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.debug.ToString()].ToString());
    }

    /// <summary>
    /// The delay comes from the ticket manager in minutes and is passed on in seconds. At 0 or less
    /// nothing is scheduled, and the tickets slot keeps the -1 left by the clear step.
    /// </summary>
    private static void SetTicketNotification()
    {
        DateTime CurrentTime = SingletonBase<GameManager>.Instance.GetServerTime();
        int MinutesToRefill = SingletonBase<TicketManager>.Instance.GetMinutesForAllTickets();

        if (MinutesToRefill <= 0)
        {
            return;
        }

        // Increment first, then copy, so the slot holds the new counter value.
        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()]++;
        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.tickets.ToString()] = SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()];

        LocalNotificationAndroid.SendNotification(SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.tickets.ToString()], MinutesToRefill * 60,
              "DriveAhead! Sports",
              SingletonBase<LocalizationManager>.Instance.GetString("ticket_notice"), new Color32(0, 0, 0, 0),
              true, true, true, string.Empty);

        Debug.Log("Adding Notification for tickets to " + MinutesToRefill.ToString() + " Minutes for ID: " + SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.tickets.ToString()].ToString());
    }

    /// <summary>
    /// Fixed delay of 2 days: 2 × 24 × 60 = 2880 minutes, sent as 172800 seconds.
    /// </summary>
    private static void SetTwoDayNotification()
    {
        DateTime CurrentTime = SingletonBase<GameManager>.Instance.GetServerTime();
        int MinutesToRefill = 60 * 24 * 2;

        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()]++;
        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.two_day_notice.ToString()] = SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()];

        LocalNotificationAndroid.SendNotification(SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.two_day_notice.ToString()], MinutesToRefill * 60,
                                                  "DriveAhead! Sports",
                                                  SingletonBase<LocalizationManager>.Instance.GetString("two_day_notice"), new Color32(0, 0, 0, 0),
                                                  true, true, true, string.Empty);

        Debug.Log("Adding Notification for Two days to " + MinutesToRefill.ToString() + " Minutes for ID: " + SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.two_day_notice.ToString()].ToString());
    }

    /// <summary>
    /// Fixed delay of 7 days: 10080 minutes, sent as 604800 seconds.
    /// </summary>
    private static void SetWeekNotification()
    {
        DateTime CurrentTime = SingletonBase<GameManager>.Instance.GetServerTime();
        int MinutesToRefill = 60 * 24 * 7;

        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()]++;
        SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.week_notice.ToString()] = SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.max_id.ToString()];

        LocalNotificationAndroid.SendNotification(SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.week_notice.ToString()], MinutesToRefill * 60,
                                                  "DriveAhead! Sports",
                                                  SingletonBase<LocalizationManager>.Instance.GetString("week_notice"), new Color32(0, 0, 0, 0),
                                                  true, true, true, string.Empty);

        Debug.Log("Adding Notification for Week to " + MinutesToRefill.ToString() + " Minutes for ID: " + SingletonBase<GameManager>.Instance.PlayerData.notificationIDs[SportsNotifications.week_notice.ToString()].ToString());
    }
    #endregion
}
