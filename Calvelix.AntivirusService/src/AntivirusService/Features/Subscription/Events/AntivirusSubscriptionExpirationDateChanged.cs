/*
 * Empty event; on receiving it the expiration handler re-checks whether the subscription has
 * expired.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Subscription.Events;

public class AntivirusSubscriptionExpirationDateChanged : IEvent
{
}
