using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Spends tickets and refills them one per interval up to the player's MaxTickets. The refill
/// clock is PlayerData.LastTicketTime: the time the last refill step was counted from.
/// </summary>
public class TicketManager : SingletonBase<TicketManager>
{
    [SerializeField]
    private float minutesPerTicket = 20f;

    private bool _initialized;

    private TimeSpan Interval
    {
        get { return TimeSpan.FromMinutes(minutesPerTicket); }
    }

    /// <summary>
    /// Adds the tickets refilled since the last time the game ran.
    /// </summary>
    public IEnumerator Init()
    {
        Refill();
        _initialized = true;
        yield return null;
    }

    private void Update()
    {
        if (_initialized)
        {
            Refill();
        }
    }

    /// <summary>
    /// Spends the tickets if the player has that many; returns whether it did.
    /// </summary>
    public bool UseTickets(int amount)
    {
        Refill();
        Serializer.PlayerDataObject data = SingletonBase<GameManager>.Instance.PlayerData;
        if (data.tickets < amount)
        {
            return false;
        }
        if (data.tickets >= data.MaxTickets)
        {
            // The refill clock starts when the count drops below the maximum.
            data.LastTicketTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
        }
        data.tickets -= amount;
        SingletonBase<GameManager>.Instance.SaveGame();
        return true;
    }

    /// <summary>
    /// Minutes until the tickets are full again; 0 when they are full.
    /// </summary>
    public int GetMinutesForAllTickets()
    {
        Refill();
        Serializer.PlayerDataObject data = SingletonBase<GameManager>.Instance.PlayerData;
        int missing = data.MaxTickets - data.tickets;
        if (missing <= 0)
        {
            return 0;
        }
        TimeSpan sinceLast = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime() - data.LastTicketTime;
        TimeSpan left = TimeSpan.FromTicks(Interval.Ticks * missing) - sinceLast;
        return Math.Max(0, (int)Math.Ceiling(left.TotalMinutes));
    }

    /// <summary>
    /// Adds one ticket for each whole interval passed since LastTicketTime, up to MaxTickets.
    /// </summary>
    private void Refill()
    {
        GameManager gman = SingletonBase<GameManager>.Instance;
        if (gman == null || gman.PlayerData == null)
        {
            return;
        }
        Serializer.PlayerDataObject data = gman.PlayerData;
        if (data.tickets >= data.MaxTickets)
        {
            return;
        }
        DateTime now = gman.GetServerOrDeviceTime();
        if (data.LastTicketTime == default(DateTime) || data.LastTicketTime > now)
        {
            data.LastTicketTime = now;
            gman.SaveGame();
            return;
        }
        long steps = (now - data.LastTicketTime).Ticks / Interval.Ticks;
        if (steps <= 0)
        {
            return;
        }
        data.tickets += (int)Math.Min(steps, data.MaxTickets - data.tickets);
        data.LastTicketTime = data.LastTicketTime.AddTicks(steps * Interval.Ticks);
        gman.SaveGame();
    }
}
