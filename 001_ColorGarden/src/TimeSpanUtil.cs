/*
 * Formats a TimeSpan as hours:minutes:seconds without wrapping hours, so 1 day 2:03:04 gives
 * 26:03:04.
 */
using System;

public static class TimeSpanUtil
{
    public static string GetFormattedTime(this TimeSpan time)
    {
        return $"{(int)time.TotalHours:00}:{time.Minutes:00}:{time.Seconds:00}";
    }
}
