/*
 * Async contract for checking, refreshing and reading subscription validity, expiry date and
 * state.
 */
using Calvelix.Domain.Subscriptions.Enums;

namespace Calvelix.Domain.Subscriptions;

public interface ISubscriptionManager
{
    Task<bool> IsSubscriptionValid(bool fallbackValue = false);
    Task RefreshSubscription();
    /// <summary>
    /// The return type is nullable, so a missing expiry date comes back as null.
    /// </summary>
    Task<DateTime?> GetSubscriptionExpirationDate();
    Task<SubscriptionState> GetSubscriptionState();
}
