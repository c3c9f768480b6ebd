/*
 * Fetches the current subscription and turns on auto-renewal for a subscription id.
 */
using System;
using System.Threading.Tasks;

using FluentResults;

using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Subscriptions;

public interface ISubscriptionsController
{
    /// <summary>
    /// A failed Result carries the error, while a successful Result holding an empty Option means
    /// there is no current subscription.
    /// </summary>
    Task<Result<Option<Subscription>>> GetCurrentSubscription();
    Task<Option<Subscription>> TurnOnAutoRenewal(Guid currentSubscriptionId);
}
