/*
 * Holds a subscription check interval, set once through the constructor and read-only afterwards.
 */
namespace Calvelix.AntivirusService.Features.Subscription.Options;

public class AntivirusSubscriptionOptions
{
    public AntivirusSubscriptionOptions(TimeSpan subscriptionCheckInterval)
    {
        SubscriptionCheckInterval = subscriptionCheckInterval;
    }

    public TimeSpan SubscriptionCheckInterval { get; }
}
