/*
 * Record carrying a scan's id, its type and a missed flag; all three must be given at creation.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

public record ScheduledScanStartingSoon
{
    public required int ScanId { get; init; }
    public required ScanType ScanType { get; init; }
    public required bool IsMissed { get; init; }
}
