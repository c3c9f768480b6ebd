/*
 * Message carrying the outcome of a subscription check, as an Option that may hold no
 * subscription.
 */
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Subscriptions.Events
{
    public class SubscriptionChecked
    {
        public SubscriptionChecked(Option<Subscription> subscription)
        {
            Subscription = subscription;
        }

        public Option<Subscription> Subscription { get; }
    }
}
