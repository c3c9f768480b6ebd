using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record ScanCompletedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    public int ScanId { get; init; }

    public ScanType ScanType { get; init; }

    public ScanState ScanState { get; init; }

    public int TotalThreatsFound { get; init; }

    /// <summary>
    /// An array, so record equality compares it by reference, unlike the other members.
    /// </summary>
    public string[] ScanPaths { get; init; }
}
