/*
 * Holds the interval SubscriptionManager uses to schedule periodic subscription refreshes.
 */
using System;

namespace Calvelix.Domain.Subscriptions.Options
{
    public class SubscriptionOptions
    {
        public TimeSpan SubscriptionCheckInterval { get; set; }
    }
}
