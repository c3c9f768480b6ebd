using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.Messaging;
using NetProtectionStatus = TelleRen.Core.Contracts.NetProtection.Models.NetProtectionStatus;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

/// <summary>
/// The scanner's status as it reported it; only the reason is already in the contract form.
/// </summary>
public record NetProtectionChanged : IEvent
{
    public required NetProtectionStatus Status { get; init; }
    public required ProtectionStatusChangeReason Reason { get; init; }
}
