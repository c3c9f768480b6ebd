using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record NetProtectionPaused : IEvent
{
    /// <summary>
    /// A duration, not a point in time.
    /// </summary>
    public required TimeSpan PauseTime { get; init; }
}
