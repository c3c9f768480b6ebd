/*
 * Carries the required interval for caching real-time protection reports, together with the name
 * of the configuration section that supplies it.
 */
using System;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;

public class RealtimeProtectionStatisticsOptions
{
    public const string ConfigurationSection = "RealtimeProtectionStatistics";

    public required TimeSpan ReportCacheInterval { get; init; }
}
