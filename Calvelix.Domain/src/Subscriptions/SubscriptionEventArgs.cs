/*
 * Event data for OnSubscriptionRetrieved, wrapping the retrieved subscription as an Option that
 * may be empty.
 */
using System;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Subscriptions
{
    public class SubscriptionEventArgs : EventArgs
    {
        public SubscriptionEventArgs(Option<Subscription> subscription)
        {
            Subscription = subscription;
        }

        public Option<Subscription> Subscription { get; }
    }
}
