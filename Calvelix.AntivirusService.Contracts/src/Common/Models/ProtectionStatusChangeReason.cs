/*
 * Reasons a protection status changed, numbered from 0 in declaration order.
 */
namespace Calvelix.AntivirusService.Contracts.Common.Models;

public enum ProtectionStatusChangeReason {
    StatusChanged,
    Synchronization,
    UserIntent,
    Subscription
}
