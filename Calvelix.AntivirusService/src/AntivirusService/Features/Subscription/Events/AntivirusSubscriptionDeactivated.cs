/*
 * Event record stating why an antivirus subscription was deactivated and its expiration time.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Subscription.Events;

public record AntivirusSubscriptionDeactivated : IEvent
{
    public required SubscriptionDeactivationReason DeactivationReason { get; init; }
    /// <summary>
    /// Not required, so it stays at default(DateTime) when an initializer omits it.
    /// </summary>
    public DateTime SubscriptionExpiration { get; init; }
}
