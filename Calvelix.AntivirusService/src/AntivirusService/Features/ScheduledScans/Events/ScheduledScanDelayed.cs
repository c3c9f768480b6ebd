using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public record ScheduledScanDelayed : IEvent
{
    public required int Id { get; init; }
    /// <summary>
    /// Keeps the offset, unlike the repository, which stores only the DateTime part.
    /// </summary>
    public required DateTimeOffset DelayedUntil { get; init; }
}
