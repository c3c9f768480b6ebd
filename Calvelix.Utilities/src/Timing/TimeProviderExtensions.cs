using System;

namespace Calvelix.Utilities.Timing;

public static class TimeProviderExtensions
{
    /// <summary>
    /// Time elapsed from the given moment until now.
    /// </summary>
    public static TimeSpan GetTimeSpan(this ITimeProvider timeProvider, DateTimeOffset from) =>
        timeProvider.NowUtcWithOffset() - from;

    public static TimeSpan GetTimeSpan(this ITimeProvider timeProvider, DateTimeOffset from, DateTimeOffset to) =>
        to - from;
}
