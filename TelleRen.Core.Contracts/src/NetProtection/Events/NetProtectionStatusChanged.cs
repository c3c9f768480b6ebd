/*
 * Immutable status-change record; both properties are required, so an initializer must set Status
 * and Reason together.
 */
using TelleRen.Core.Contracts.Common.Models;
using TelleRen.Core.Contracts.NetProtection.Models;

namespace TelleRen.Core.Contracts.NetProtection.Events;

public record NetProtectionStatusChanged
{
    public required NetProtectionStatus Status { get; init; }
    public required ProtectionStatusChangeReason Reason { get; init; }
}
