using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record NetProtectionPauseExtended : IEvent
{
    /// <summary>
    /// A duration, not a point in time.
    /// </summary>
    public required TimeSpan ExtendTime { get; init; }
}
