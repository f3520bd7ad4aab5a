using System;

/// <summary>
/// Dates of the seasonal events.
/// </summary>
public class EventDates
{
    /// <summary>
    /// True from 20 October to 2 November on the device's calendar.
    /// </summary>
    public static bool IsHalloween()
    {
        return IsHalloween(DateTime.Now);
    }

    /// <summary>
    /// True when the date falls between 20 October and 2 November.
    /// </summary>
    public static bool IsHalloween(DateTime date)
    {
        return (date.Month == 10 && date.Day >= 20) || (date.Month == 11 && date.Day <= 2);
    }
}
