/*
 * Event for paused realtime protection, carrying the pause as a TimeSpan that must be set.
 */
namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public record RealtimeProtectionPaused : Calvelix.Messaging.IEvent
{
    public required TimeSpan PauseTime { get; init; }
}
