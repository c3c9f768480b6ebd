/*
 * Asynchronous contract that returns Option-wrapped Subscription values, one for the current
 * subscription and one from a Guid-keyed auto-renewal call.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Functional;

namespace Calvelix.Domain.Subscriptions
{
    public interface ISubscriptionsController
    {
        Task<Option<Subscription>> GetCurrentSubscription();

        Task<Option<Subscription>> TurnOnAutoRenewal(Guid currentSubscriptionId);
    }
}
