using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

/// <summary>
/// One scheduled scan to queue: its schedule id, scan type and whether it catches up a missed time.
/// </summary>
public record ScanDetails
{
    public required int Id { get; init; }
    public required ScanType ScanType { get; init; }
    public required bool IsMissed { get; init; }
}
