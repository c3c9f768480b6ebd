/*
 * Contract for fetching the current subscription and for turning on auto-renewal by subscription
 * id, each giving back an optional Subscription.
 */
using Calvelix.API.Subscriptions.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.API.Subscriptions.Clients;

public interface ISubscriptionApiClient
{
    Task<Option<Subscription>> GetCurrentSubscription();
    Task<Option<Subscription>> TurnOnAutoRenewal(Guid currentSubscriptionId);
}
