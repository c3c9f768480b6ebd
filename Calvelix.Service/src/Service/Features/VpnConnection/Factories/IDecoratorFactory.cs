/*
 * Each method wraps an IVpnProtocolStrategy in a decorator and returns it as the same interface,
 * so calls can be nested to stack behaviors. The decorator applied last becomes the outermost
 * layer. Most methods take only the strategy. The OpenVpn leak protection decorator and the
 * unprefixed unexpected disconnect decorator also take a Location, and subscription validation
 * also takes a SubscriptionState.
 */
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public interface IDecoratorFactory
    {
        IVpnProtocolStrategy ProtocolLoggingDecorator(IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy OpenVpnLeakProtectionDecorator(
            IVpnProtocolStrategy protocolStrategy,
            Location location);

        IVpnProtocolStrategy Ipv6ProtocolDecorator(IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy WireguardLeakProtectionDecorator(
            IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy WireguardPhantomDevicesRemoveDecorator(
            IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy WireGuardUnexpectedDisconnectDecorator(
            IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy WireGuardSelfHealDecorator(
            IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy OpenVpnServiceCredentialsRefreshDecorator(
            IVpnProtocolStrategy protocolStrategy);

        /// <summary>
        /// The unprefixed counterpart of WireGuardUnexpectedDisconnectDecorator; of the two, only
        /// this one takes a Location.
        /// </summary>
        IVpnProtocolStrategy UnexpectedDisconnectDecorator(
            IVpnProtocolStrategy protocolStrategy,
            Location location);

        IVpnProtocolStrategy OpenVpnSelfHealDecorator(
            IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy WireGuardPostQuantumDecorator(
            IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy OpenVpnAwaitStateDecorator(
            IVpnProtocolStrategy protocolStrategy);

        IVpnProtocolStrategy WireGuardReenableKillSwitchDecorator(
            IVpnProtocolStrategy protocolStrategy);

        /// <summary>
        /// The SubscriptionState is handed over once, when the strategy is wrapped, rather than on
        /// each call.
        /// </summary>
        IVpnProtocolStrategy SubscriptionValidationDecorator(
            IVpnProtocolStrategy protocolStrategy,
            SubscriptionState subState);
    }
}
