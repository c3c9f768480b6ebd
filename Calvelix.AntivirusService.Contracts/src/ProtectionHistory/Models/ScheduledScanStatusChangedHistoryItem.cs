/*
 * History entry, derived from the base history item, recording a scheduled scan's id, its scan
 * type and whether it is enabled.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record ScheduledScanStatusChangedHistoryItem : ProtectionHistoryItem
{
    public required int ScheduledScanId { get; init; } = default!;
    public required ScanType ScanType { get; init; } = default!;
    public required bool IsEnabled { get; init; } = default!;
}
