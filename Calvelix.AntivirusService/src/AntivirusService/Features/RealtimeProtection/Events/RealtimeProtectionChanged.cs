/*
 * Event carrying a new realtime protection status and the reason it changed.
 */
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

/// <summary>
/// Both properties are required, so every instance is created with them set.
/// </summary>
public record RealtimeProtectionChanged : Calvelix.Messaging.IEvent
{
    public required RealtimeProtectionStatus Status { get; init; }

    public required ProtectionStatusChangeReason Reason { get; init; }
}
