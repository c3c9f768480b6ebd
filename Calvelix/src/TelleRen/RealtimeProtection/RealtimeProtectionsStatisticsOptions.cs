/*
 * ConfigurationSection names the configuration section for these options, and RefreshInterval sets
 * the period of the statistics timer.
 */
using System;

namespace TelleRen.RealtimeProtection;

public record RealtimeProtectionsStatisticsOptions
{
    public required TimeSpan RefreshInterval { get; init; }
    public static string ConfigurationSection = "RealtimeProtectionsStatistics";
}
