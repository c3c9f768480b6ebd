using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public record MissedScansScheduled : IEvent
{
    /// <summary>
    /// A relative span, not an absolute start time.
    /// </summary>
    public required TimeSpan Delay { get; init; }
}
