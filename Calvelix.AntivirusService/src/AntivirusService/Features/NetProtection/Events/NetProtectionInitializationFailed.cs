using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record NetProtectionInitializationFailed : IEvent
{
    /// <summary>
    /// For example RootCertificateRejected or StartFailed.
    /// </summary>
    public required InitializationFailureReason Reason { get; init; }
}
