using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

/// <summary>
/// The resume handler publishes this only when a pause ended and Start succeeded.
/// </summary>
public record NetProtectionResumed : IEvent;
