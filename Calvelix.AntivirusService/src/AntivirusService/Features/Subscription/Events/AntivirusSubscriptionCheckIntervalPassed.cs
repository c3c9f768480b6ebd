/*
 * Empty event; the expiration handler re-checks the subscription whenever it arrives.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Subscription.Events;

public class AntivirusSubscriptionCheckIntervalPassed : IEvent
{
}
