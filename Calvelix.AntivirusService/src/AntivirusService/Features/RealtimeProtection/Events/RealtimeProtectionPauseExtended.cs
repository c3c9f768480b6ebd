/*
 * Messaging event carrying a required TimeSpan by which the pause is extended.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public record RealtimeProtectionPauseExtended : IEvent
{
    public required TimeSpan PauseExtendTime { get; init; }
}
