using Calvelix.Utilities.Timing;

namespace Calvelix.Utilities;

/// <summary>
/// Date arithmetic against the injected clock, so callers stay testable. Its namespace is 026's
/// (Calvelix.Utilities); it stands here until 026 holds it.
/// </summary>
public static class Time
{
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
