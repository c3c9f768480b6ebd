using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

/// <summary>
/// Published when a turn-on succeeds while the scanner was paused.
/// </summary>
public record NetProtectionPauseCancelled : IEvent;
