using System;

namespace Calvelix.Utilities;

/// <summary>
/// Unix timestamps to UTC DateTime values.
/// </summary>
public static class Time
{
    public static DateTime ConvertUnixTimestampInSecondsToDateTime(long timestamp) =>
        DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;

    public static DateTime ConvertUnixTimestampInMillisecondsToDateTime(this long timestamp) =>
        DateTimeOffset.FromUnixTimeMilliseconds(timestamp).UtcDateTime;

    public static DateTime ConvertUnixTimestampInMillisecondsToDateTime(this ulong timestamp) =>
        ConvertUnixTimestampInMillisecondsToDateTime(checked((long)timestamp));
}
