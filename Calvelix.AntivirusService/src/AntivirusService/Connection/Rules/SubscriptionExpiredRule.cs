/*
 * Blocks configured event types from reaching external clients while the subscription is expired.
 * Any other event type passes without an expiry check.
 */
using Calvelix.AntivirusService.Connection.Rules.Options;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Connection.Rules;

public class SubscriptionExpiredRule : IExternalMessageRule
{
    private readonly HashSet<Type> _restrictedEvents;
    private readonly IAntivirusSubscriptionExpirationInfoProvider _expirationInfoProvider;

    public SubscriptionExpiredRule(
        IAntivirusSubscriptionExpirationInfoProvider expirationInfoProvider,
        SubscriptionExpiredRuleOptions options)
    {
        _expirationInfoProvider = expirationInfoProvider;
        // Copying into a set gives constant-time lookups and collapses duplicate types from the
        // options.
        _restrictedEvents = new HashSet<Type>(options.RestrictedEvents);
    }

    public async Task<bool> ShouldSend(IEvent @event)
    {
        // The expiry provider is queried only for restricted types, matched by exact runtime type.
        if (!_restrictedEvents.Contains(@event.GetType()))
        {
            return true;
        }

        var isExpired = await _expirationInfoProvider.IsExpired();

        return !isExpired;
    }
}
