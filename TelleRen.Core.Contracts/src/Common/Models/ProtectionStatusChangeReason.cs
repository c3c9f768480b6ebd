/*
 * Lists the reasons that can accompany a protection status change event.
 */
namespace TelleRen.Core.Contracts.Common.Models;

public enum ProtectionStatusChangeReason
{
    StatusChanged,
    Synchronization,
    UserIntent,
    Subscription
}
