using System;

/// <summary>
/// Helpers for DateTime values.
/// </summary>
public static class DateTimeExtensions
{
    /// <summary>
    /// A new DateTime with the same ticks and kind.
    /// </summary>
    public static DateTime Copy(this DateTime dateTime)
    {
        return new DateTime(dateTime.Ticks, dateTime.Kind);
    }
}
