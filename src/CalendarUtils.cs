using System;

/// <summary>
/// Date helpers.
/// </summary>
public static class CalendarUtils
{
    /// <summary>
    /// The first date on or after from that falls on dayOfWeek: the 1st of a month gives the
    /// month's first such day.
    /// </summary>
    public static DateTime Next(this DateTime from, DayOfWeek dayOfWeek)
    {
        return from.AddDays(((int)dayOfWeek - (int)from.DayOfWeek + 7) % 7);
    }
}
