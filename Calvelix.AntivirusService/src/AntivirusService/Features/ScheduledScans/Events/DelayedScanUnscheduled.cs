using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public record DelayedScanUnscheduled : IEvent
{
    /// <summary>
    /// Carries only the scan id; no time or type travels with it.
    /// </summary>
    public required int ScanId { get; init; }
}
