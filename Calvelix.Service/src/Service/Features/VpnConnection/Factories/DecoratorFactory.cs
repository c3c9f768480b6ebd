/*
 * Wraps an IVpnProtocolStrategy in one of fourteen decorators. Each method takes the strategy to
 * wrap and returns a new IVpnProtocolStrategy around it, so a caller builds a chain by passing one
 * call's result into the next, and the call order sets the nesting. Every decorator receives the
 * shared VpnConnectionContext, and that context also resolves the other services each decorator
 * needs. Resolution happens inside each call, so a decorator gets whatever the context returns at
 * that moment. Three methods also take a per-connection Location or SubscriptionState, which the
 * context does not supply.
 */
using MediatR;
using Calvelix.API.Subscriptions.Clients;
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VPN;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Service.Common.PowerProfile.Observers;
using Calvelix.Utilities.Tasks;
using Calvelix.Service.Features.KillSwitch;
using Calvelix.Service.Features.LeakProtection.Protectors;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Options;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.Features.VpnConnection.Wireguard.Detectors;
using Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;
using Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;
using Calvelix.Service.PhantomDevices;
using Calvelix.Service.VPN.Wireguard;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.HostingEnvironment.Observers;

namespace Calvelix.Service.Features.VpnConnection.Factories;

public class DecoratorFactory : IDecoratorFactory
{
    /// <summary>
    /// Held for the factory's lifetime and used in two ways: as a constructor argument for every
    /// decorator, and as the source of their other dependencies. All decorators built by one
    /// factory therefore share this context.
    /// </summary>
    private readonly VpnConnectionContext _context;

    public DecoratorFactory(VpnConnectionContext context)
    {
        _context = context;
    }

    public IVpnProtocolStrategy ProtocolLoggingDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new VpnProtocolLoggingDecorator(protocolStrategy, _context);
    }

    /// <summary>
    /// Location comes straight from the caller, while the services come from the context; this
    /// method and UnexpectedDisconnectDecorator are the only ones that take it.
    /// </summary>
    public IVpnProtocolStrategy OpenVpnLeakProtectionDecorator(IVpnProtocolStrategy protocolStrategy, Location location)
    {
        return new OpenVpnLeakProtectionDecorator(protocolStrategy, 
            _context.Resolve<ILeakProtector>(),
            _context, 
            _context.Resolve<INetworkChecker>(),
            location);
    }

    public IVpnProtocolStrategy Ipv6ProtocolDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new IpV6ToggleDecorator(protocolStrategy, _context.Resolve<IIPv6>(), _context.Resolve<INetworkChecker>(), _context);
    }

    /// <summary>
    /// Unlike the OpenVPN variant, WireGuard leak protection also resolves the WireGuard
    /// configuration and takes no Location.
    /// </summary>
    public IVpnProtocolStrategy WireguardLeakProtectionDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new WireGuardLeakProtectionDecorator(protocolStrategy, 
                   _context.Resolve<ILeakProtector>(),
                   _context.Resolve<IWireGuardConfiguration>(),
                   _context, 
                   _context.Resolve<INetworkChecker>());
    }

    public IVpnProtocolStrategy WireguardPhantomDevicesRemoveDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new PhantomDevicesRemoveDecorator(protocolStrategy, _context.Resolve<IPhantomDevicesRemover>(), _context);
    }

    public IVpnProtocolStrategy WireGuardUnexpectedDisconnectDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new WireGuardUnexpectedDisconnectDecorator(protocolStrategy,_context, 
            _context.Resolve<IEventAggregator>(), 
            _context.Resolve<IMediator>(),
            _context.Resolve<IUnexpectedDisconnectDetector>(),
            _context.Resolve<IWireGuardConfiguration>());
    }
    
    /// <summary>
    /// Needs the largest set of services in this factory: event aggregator, recovery source,
    /// mediator, keys, configuration and task starter, all resolved from the context on this call.
    /// </summary>
    public IVpnProtocolStrategy WireGuardSelfHealDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new WireGuardSelfHealDecorator(protocolStrategy,
            _context,
            _context.Resolve<IEventAggregator>(),
            _context.Resolve<IWireGuardRecoverySource>(), 
            _context.Resolve<IMediator>(),
            _context.Resolve<IWireguardKeys>(), 
            _context.Resolve<IWireGuardConfiguration>(),
            _context.Resolve<ITaskStarter>());
    }

    public IVpnProtocolStrategy OpenVpnServiceCredentialsRefreshDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new OpenVpnServiceCredentialsRefreshDecorator(protocolStrategy, 
            _context.Resolve<IServiceCredentialsProvider>(), 
            _context);
    }
    
    /// <summary>
    /// Builds the OpenVPN variant of unexpected-disconnect handling, wired to the machine state
    /// observer and the caller's Location; WireGuard uses WireGuardUnexpectedDisconnectDecorator
    /// instead.
    /// </summary>
    public IVpnProtocolStrategy UnexpectedDisconnectDecorator(IVpnProtocolStrategy protocolStrategy, Location location)
    {
        return new OpenVpnUnexpectedDisconnectDecorator(protocolStrategy, 
            _context.Resolve<IEventAggregator>(),
            _context.Resolve<IMachineStateObserver>(),
            _context,
            location);
    }

    /// <summary>
    /// OpenVpnOptions is resolved as a concrete type rather than an interface, the same as in
    /// OpenVpnAwaitStateDecorator.
    /// </summary>
    public IVpnProtocolStrategy OpenVpnSelfHealDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new OpenVpnSelfHealDecorator(protocolStrategy, 
            _context.Resolve<IEventAggregator>(),
            _context.Resolve<IMachineStateObserver>(),
            _context,
            _context.Resolve<OpenVpnOptions>());
    }
    
    public IVpnProtocolStrategy WireGuardPostQuantumDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new WireGuardPostQuantumDecorator(protocolStrategy,  
            _context.Resolve<IWireguardStatusChecker>(),
            _context);
    }
    
    public IVpnProtocolStrategy OpenVpnAwaitStateDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new OpenVpnAwaitStateDecorator(protocolStrategy, _context, _context.Resolve<OpenVpnOptions>());
    }
    
    public IVpnProtocolStrategy WireGuardReenableKillSwitchDecorator(IVpnProtocolStrategy protocolStrategy)
    {
        return new WireGuardReenableKillSwitchDecorator(protocolStrategy, 
            _context.Resolve<IKillSwitch>(), 
            _context,
            _context.Resolve<INetworkChecker>());
    }

    /// <summary>
    /// The SubscriptionState comes from the caller, while the subscription API client and event
    /// aggregator come from the context.
    /// </summary>
    public IVpnProtocolStrategy SubscriptionValidationDecorator(IVpnProtocolStrategy protocolStrategy, SubscriptionState subState)
    {
        return new SubscriptionValidationDecorator(protocolStrategy, _context.Resolve<ISubscriptionApiClient>(),  _context.Resolve<IEventAggregator>(), _context, subState);
    }
}
