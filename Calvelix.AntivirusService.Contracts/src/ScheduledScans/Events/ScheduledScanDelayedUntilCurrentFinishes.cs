/*
 * Record naming a scan and its type, and both values must be set when it is created.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

public record ScheduledScanDelayedUntilCurrentFinishes
{
    public required int ScanId { get; init; }
    public required ScanType ScanType { get; init; }
}
