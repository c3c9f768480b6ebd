using System;
using Calvelix.Utilities.Timing;

namespace Calvelix.Utilities;

/// <summary>
/// Unix timestamps to UTC DateTime values, and date arithmetic against the injected clock, so
/// callers stay testable.
/// </summary>
public static class Time
{
    public static DateTime ConvertUnixTimestampInSecondsToDateTime(long timestamp) =>
        DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;

    public static DateTime ConvertUnixTimestampInMillisecondsToDateTime(this long timestamp) =>
        DateTimeOffset.FromUnixTimeMilliseconds(timestamp).UtcDateTime;

    public static DateTime ConvertUnixTimestampInMillisecondsToDateTime(this ulong timestamp) =>
        ConvertUnixTimestampInMillisecondsToDateTime(checked((long)timestamp));

    /// <summary>
    /// True when no date is known or at least the interval has gone by since it (UTC).
    /// </summary>
    public static bool IsIntervalPassed(this ITimeProvider timeProvider, DateTime? since, TimeSpan interval)
    {
        return since is null || timeProvider.NowUtc() - since.Value >= interval;
    }

    /// <summary>
    /// Whole days from now (UTC) until the date, rounded up; zero when the date is unknown or past.
    /// </summary>
    public static uint GetDaysToDate(ITimeProvider timeProvider, DateTime? date)
    {
        if (date is null)
        {
            return 0;
        }

        var remaining = date.Value - timeProvider.NowUtc();
        return remaining <= TimeSpan.Zero ? 0 : (uint)Math.Ceiling(remaining.TotalDays);
    }
}
