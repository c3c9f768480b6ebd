/*
 * Init-only record of two 64-bit totals; callers must set both when creating it.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;

public record ProtectionStatisticsReportChanged
{
    public required long TotalFilesScanned { get; init; }
    public required long TotalWebsitesBlocked { get; init; }
}
