/*
 * Event published when the subscription becomes active, carrying its expiration date.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Subscription.Events;

public class AntivirusSubscriptionActivated : IEvent
{
    public required DateTime ExpirationDate { get; init; }
}
