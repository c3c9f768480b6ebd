/*
 * Event payload that pairs a new realtime protection status with the reason the status changed.
 */
using TelleRen.Core.Contracts.Common.Models;
using TelleRen.Core.Contracts.RealtimeProtection.Models;

namespace TelleRen.Core.Contracts.Common.Events;

public record RealtimeProtectionStatusChanged
{
    public required RealtimeProtectionStatus Status { get; init; }
    public required ProtectionStatusChangeReason Reason { get; init; }
}
