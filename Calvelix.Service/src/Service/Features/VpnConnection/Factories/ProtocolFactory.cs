/*
 * Builds the connection strategy for a VPN connect request, either for one chosen protocol or for
 * automatic mode, which combines several protocols. For each protocol it asks the protocol context
 * factory for a context. The base class then creates that context's number of decorated strategy
 * instances and wraps them in one composite, which gets a subscription validation decorator on the
 * outside. Automatic mode joins WireGuard, OpenVPN TCP and OpenVPN UDP instances in that order and
 * drops protocols whose port the request marks as blocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public class ProtocolFactory : ProtocolFactoryBase, IProtocolFactory
    {
        private readonly IProtocolContextFactory _protocolContextFactory;
        private readonly VpnConnectionContext _context;
        private readonly VpnConnectRequest _request;

        public ProtocolFactory(IProtocolContextFactory protocolContextFactory,
                               IDecoratorFactory decoratorFactory,
                               VpnConnectionContext context,
                               VpnConnectRequest request)
            : base(request.Location, decoratorFactory, context)
        {
            _protocolContextFactory = protocolContextFactory;
            _context = context;
            _request = request;
        }

        /// <summary>
        /// Read on each access and passed into every protocol context request, so each protocol's
        /// context sees the request's current restricted mode flag.
        /// </summary>
        private bool IsRequestRestricted => _request.RestrictedModeState.IsRestricted;

        public async Task<IVpnProtocolStrategy> CreateAutomaticStrategy()
        {
            var strategies = (await CreateProtocolStrategiesForAutomatic()).ToArray();
            return CreateWrappedCompositeProtocol(strategies);
        }

        public async Task<IVpnProtocolStrategy> CreateWireguardStrategy()
        {
            var protocolStrategies = await CreateWireguardStrategies(isAutomatic: false);
            return CreateWrappedCompositeProtocol(protocolStrategies);
        }

        public IVpnProtocolStrategy CreateOpenVpnTcpStrategy()
        {
            var protocolStrategies = CreateOpenVpnTcpStrategies(isAutomatic: false);
            return CreateWrappedCompositeProtocol(protocolStrategies);
        }

        public IVpnProtocolStrategy CreateOpenVpnUdpStrategy()
        {
            var protocolStrategies = CreateOpenVpnUdpStrategies(isAutomatic: false);
            return CreateWrappedCompositeProtocol(protocolStrategies);
        }

        /// <summary>
        /// Every public entry point ends here, so each returned strategy is a composite whose
        /// outermost layer is the subscription check, built from the subscription state carried on
        /// the request.
        /// </summary>
        private IVpnProtocolStrategy CreateWrappedCompositeProtocol(IVpnProtocolStrategy[] strategies)
        {
            var compositeStrategy = CreateCompositeProtocol(strategies);
            return AddSubscriptionValidationDecorator(compositeStrategy, _request.SubscriptionState);
        }

        /// <summary>
        /// The context is awaited once and shared by all instances. The creation callback captures
        /// the same context, so the post-quantum setting in the options matches the decorators
        /// chosen from that context.
        /// </summary>
        private async Task<IVpnProtocolStrategy[]> CreateWireguardStrategies(bool isAutomatic)
        {
            var protocolContext = await _protocolContextFactory.CreateWireGuardProtocolContext(isAutomatic, IsRequestRestricted);
            return CreateProtocolStrategiesArray(protocolContext, () => CreateWireguardProtocol(protocolContext));
        }

        private IVpnProtocolStrategy[] CreateOpenVpnTcpStrategies(bool isAutomatic)
        {
            var protocolContext = _protocolContextFactory.CreateOpenVpnTcpProtocolContext(isAutomatic, IsRequestRestricted);
            return CreateProtocolStrategiesArray(protocolContext, () => CreateOpenVpnProtocol(VpnProtocol.OpenVpnTcp));
        }

        private IVpnProtocolStrategy[] CreateOpenVpnUdpStrategies(bool isAutomatic)
        {
            var protocolContext = _protocolContextFactory.CreateOpenVpnUdpProtocolContext(isAutomatic, IsRequestRestricted);
            return CreateProtocolStrategiesArray(protocolContext, () => CreateOpenVpnProtocol(VpnProtocol.OpenVpnUdp));
        }

        /// <summary>
        /// The result is in fixed order: WireGuard instances first, then TCP, then UDP. Each group
        /// holds as many instances as its own context's attempt count.
        /// </summary>
        private async Task<IEnumerable<IVpnProtocolStrategy>> CreateProtocolStrategiesForAutomatic()
        {
            // When all three ports are blocked, the port filter is ignored and every protocol
            // contributes, so blocking alone never leaves the list empty. Example: with only the
            // WireGuard port blocked, the list is TCP instances followed by UDP instances.
            bool addAll = _request.RestrictedModeState.IsWireGuardPortBlocked &&
                          _request.RestrictedModeState.IsOpenVpnTcpPortBlocked &&
                          _request.RestrictedModeState.IsOpenVpnUdpPortBlocked;

            List<IVpnProtocolStrategy> strategies = new List<IVpnProtocolStrategy>();

            if (addAll || !_request.RestrictedModeState.IsWireGuardPortBlocked)
            {
                strategies.AddRange(await CreateWireguardStrategies(isAutomatic: true));
            }

            if (addAll || !_request.RestrictedModeState.IsOpenVpnTcpPortBlocked)
            {
                strategies.AddRange(CreateOpenVpnTcpStrategies(isAutomatic: true));
            }

            if (addAll || !_request.RestrictedModeState.IsOpenVpnUdpPortBlocked)
            {
                strategies.AddRange(CreateOpenVpnUdpStrategies(isAutomatic: true));
            }

            return strategies;
        }

        /// <summary>
        /// Builds new options on each call, with location, DNS hosts and user id taken from the
        /// request and the post-quantum flag taken from the protocol context. It then resolves a
        /// new WireGuard strategy, passing the connection context and those options as parameters.
        /// </summary>
        private IVpnProtocolStrategy CreateWireguardProtocol(ProtocolContext protocolContext)
        {
            var options = new WireguardConnectionOptions
            {
                Location = _request.Location,
                DnsHosts = _request.DnsHosts,
                IsPostQuantumSecureEnabled = protocolContext.IsPostQuantumEnabled,
                UserId = _request.SubscriptionState.UserId
            };

            return _context.Resolve<WireGuardProtocolStrategy>(
                ParameterMethods.ContextParameter(_context),
                ParameterMethods.TypedParameterOf<WireguardConnectionOptions>(options));
        }

        /// <summary>
        /// Unlike WireGuard, the OpenVPN strategy receives the whole request plus the protocol
        /// value, so one strategy type serves both TCP and UDP.
        /// </summary>
        private IVpnProtocolStrategy CreateOpenVpnProtocol(VpnProtocol vpnProtocol)
        {
            return _context.Resolve<OpenVpnLocationStrategy>(
                ParameterMethods.ContextParameter(_context),
                ParameterMethods.TypedParameterOf<VpnConnectRequest>(_request),
                ParameterMethods.TypedParameterOf<VpnProtocol>(vpnProtocol));
        }
    }
}
