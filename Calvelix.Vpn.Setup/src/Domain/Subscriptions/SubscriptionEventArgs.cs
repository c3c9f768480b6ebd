/*
 * Event payload that gives handlers an Option of a Subscription rather than a plain reference, set
 * once in the constructor.
 */
using System;
using Calvelix.Domain.Functional;

namespace Calvelix.Domain.Subscriptions
{
    public class SubscriptionEventArgs : EventArgs
    {
        private readonly Option<Subscription> _subscription;

        public SubscriptionEventArgs(Option<Subscription> subscription)
        {
            _subscription = subscription;
        }

        public Option<Subscription> Subscription => _subscription;
    }
}
