using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record ScheduledScanStatusChangedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    public int ScheduledScanId { get; init; }

    /// <summary>
    /// Json.NET writes enums as numbers by default, so ScanType member order matters.
    /// </summary>
    public ScanType ScanType { get; init; }

    public bool IsEnabled { get; init; }
}
