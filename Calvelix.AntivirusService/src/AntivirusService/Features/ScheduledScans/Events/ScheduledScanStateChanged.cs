using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public record ScheduledScanStateChanged : IEvent
{
    public required int ScheduledScanId { get; init; }
    public required ScanType ScanType { get; init; }
    /// <summary>
    /// Taken from the command, not read back from the stored EnabledAt.
    /// </summary>
    public required bool IsEnabled { get; init; }
}
