using Calvelix.Domain.Subscriptions;
using Calvelix.Utilities.Functional;

namespace Calvelix.Subscriptions;

/// <summary>
/// Provides the current subscription, which may be absent, and the subscribed state.
/// </summary>
public interface ISubscriptionObserver
{
    /// <summary>
    ///     Gets the <see cref="Subscription" />.
    /// </summary>
    Option<Subscription> Subscription { get; }

    /// <summary>
    ///     Gets a value determining if an user is subscribed.
    /// </summary>
    bool IsSubscribed { get; }
}
