using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record ScanCompletedHistoryItem : ProtectionHistoryItem
{
    public required int ScanId { get; init; }
    public required ScanType ScanType { get; init; }
    /// <summary>
    /// Despite the name, ScanState may be Cancelled or a failure, not only Completed.
    /// </summary>
    public required ScanState ScanState { get; init; }
    public required int TotalThreatsFound { get; init; }
    public required string[] ScanPaths { get; init; }
}
