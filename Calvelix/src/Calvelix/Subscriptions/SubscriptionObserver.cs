using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Subscriptions.Events;
using Calvelix.Utilities.Functional;

namespace Calvelix.Subscriptions;

/// <summary>
/// Keeps the subscription from the latest check; subscribed means there is one and it has not
/// expired.
/// </summary>
public class SubscriptionObserver : ISubscriptionObserver, IHandle<SubscriptionChecked>
{
    public Option<Subscription> Subscription { get; private set; } = Option<Subscription>.None;

    public bool IsSubscribed => Subscription.HasValue && !Subscription.Value.IsExpired;

    public Task HandleAsync(SubscriptionChecked message, CancellationToken cancellationToken)
    {
        Subscription = message.Subscription;
        return Task.CompletedTask;
    }
}
