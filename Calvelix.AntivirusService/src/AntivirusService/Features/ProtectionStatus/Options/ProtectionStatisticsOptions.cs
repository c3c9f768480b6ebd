namespace Calvelix.AntivirusService.Features.ProtectionStatus.Options;

/// <summary>
/// Bound from the "ProtectionStatistics" configuration section.
/// </summary>
public record ProtectionStatisticsOptions
{
    /// <summary>
    /// Statistics reports are saved at most once per this interval.
    /// </summary>
    public required TimeSpan ReportCacheInterval { get; init; }
}
