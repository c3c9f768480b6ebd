namespace Calvelix.AntivirusService.Contracts.ProtectionStatistics.Models;

public record ProtectionStatisticsResponse
{
    /// <summary>
    /// long counters, so totals above int.MaxValue still fit.
    /// </summary>
    public required long TotalFilesScanned { get; init; }

    public required long TotalWebsitesBlocked { get; init; }
}
