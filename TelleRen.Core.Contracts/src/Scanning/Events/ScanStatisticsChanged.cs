/*
 * Progress of a scan; ProgressPercentage is nullable, so the percentage can be absent.
 */
namespace TelleRen.Core.Contracts.Scanning.Events;

public record ScanStatisticsChanged
{
    public required string CurrentFilePath { get; init; }
    public required long FilesScannedCount { get; init; }
    public required double? ProgressPercentage { get; init; }
}
