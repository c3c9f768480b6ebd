namespace Calvelix.AntivirusService.Features.Scanning.Options;

/// <summary>
/// Bound from the "Scan" configuration section.
/// </summary>
public record ScanOptions
{
    public required TimeSpan MinimumDelayBetweenSteps { get; init; }

    public required TimeSpan DelayAfterUpdate { get; init; }

    /// <summary>
    /// A running scan that reports no scanned file for this long counts as hanging.
    /// </summary>
    public required TimeSpan MaxIntervalBetweenFileScans { get; init; }
}
