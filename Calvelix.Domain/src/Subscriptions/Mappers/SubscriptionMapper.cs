/*
 * Extension methods that turn a VPN connection's subscription check into a domain Subscription and
 * an optional Subscription into a SubscriptionState.
 */
using Calvelix.Domain.Subscriptions.Enums;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Subscriptions.Mappers
{
    public static class SubscriptionMapper
    {
        public static Subscription ToDomain(this VpnConnectionSubscriptionChecked subscription)
        {
            // IsValid is inverted to fill the isExpired argument, so a valid check yields
            // IsExpired false.
            return new Subscription(subscription.Id, subscription.Name, subscription.ExpiresAt, subscription.IsRenewable,
                !subscription.IsValid, subscription.IsUpgradable);
        }

        public static SubscriptionState ToSubscriptionState(this Option<Subscription> subscription)
        {
            // No value maps to Empty; otherwise IsExpired alone chooses between Expired and
            // Active, and ExpiresAt is not consulted.
            if (!subscription.HasValue)
            {
                return SubscriptionState.Empty;
            }

            return subscription.Value.IsExpired ? SubscriptionState.Expired : SubscriptionState.Active;
        }
    }
}
