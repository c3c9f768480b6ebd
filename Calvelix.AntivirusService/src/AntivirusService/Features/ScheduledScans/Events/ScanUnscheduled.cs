using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public record ScanUnscheduled : IEvent
{
    /// <summary>
    /// Identifies the scan only by id; it carries no time.
    /// </summary>
    public required int ScanId { get; init; }
}
