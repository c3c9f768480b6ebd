/*
 * Shared machinery for protocol factories: it creates repeated strategy instances for one protocol
 * and wraps each in a protocol-specific chain of decorators. It also combines instances into a
 * composite strategy for the location given at construction. Derived factories call
 * CreateProtocolStrategiesArray per protocol, then CreateCompositeProtocol on the combined array,
 * then AddSubscriptionValidationDecorator on the composite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public abstract class ProtocolFactoryBase
    {
        private readonly IDecoratorFactory _decoratorFactory;
        private readonly Location _location;
        private readonly VpnConnectionContext _context;

        protected ProtocolFactoryBase(Location location,
                                      IDecoratorFactory decoratorFactory,
                                      VpnConnectionContext context)
        {
            _location = location;
            _decoratorFactory = decoratorFactory;
            _context = context;
        }

        /// <summary>
        /// Calls the callback once per attempt, so AttemptCount gives that many separate instances,
        /// each with its own decorator chain. An AttemptCount of zero yields an empty array, and a
        /// negative one makes Enumerable.Range throw.
        /// </summary>
        protected IVpnProtocolStrategy[] CreateProtocolStrategiesArray(ProtocolContext vpnProtocolContext,
                                                                       Func<IVpnProtocolStrategy> createStrategy)
        {
            return Enumerable.Range(0, vpnProtocolContext.AttemptCount)
                             .Select(_ => DecorateStrategy(createStrategy(), vpnProtocolContext))
                             .ToArray();
        }

        protected async Task<IVpnProtocolStrategy[]> CreateProtocolStrategiesArray(ProtocolContext vpnProtocolContext,
                                                                                   Func<Task<IVpnProtocolStrategy>> createStrategy)
        {
            // ToArray starts every creation before any is awaited, so the callbacks may run
            // concurrently. Task.WhenAll returns the results in attempt order and faults if any
            // creation fails.
            var tasks = Enumerable.Range(0, vpnProtocolContext.AttemptCount)
                                  .Select(async _ =>
                                  {
                                      var strategy = await createStrategy();
                                      return DecorateStrategy(strategy, vpnProtocolContext);
                                  })
                                  .ToArray();

            return await Task.WhenAll(tasks);
        }

        /// <summary>
        /// The composite is resolved from the connection context, given the instance array, the
        /// context and the location stored by this base class.
        /// </summary>
        protected IVpnProtocolStrategy CreateCompositeProtocol(IVpnProtocolStrategy[] strategies)
        {
            return _context.Resolve<CompositeProtocolStrategy>(
                ParameterMethods.TypedParameterOf<IVpnProtocolStrategy[]>(strategies),
                ParameterMethods.ContextParameter(_context),
                ParameterMethods.TypedParameterOf<Location>(_location)
            );
        }

        protected IVpnProtocolStrategy AddSubscriptionValidationDecorator(IVpnProtocolStrategy protocolStrategy,
                                                                           SubscriptionState subState)
        {
            return _decoratorFactory.SubscriptionValidationDecorator(protocolStrategy, subState);
        }

        /// <summary>
        /// Each decorator wraps the result of the previous one, so the first listed (logging) ends
        /// up innermost and the last listed ends up outermost.
        /// </summary>
        private IVpnProtocolStrategy DecorateStrategy(IVpnProtocolStrategy protocolStrategy, ProtocolContext context)
        {
            var protocol = protocolStrategy.Protocol;
            BuildDecoratorList(protocol, context).ForEach(decorate => protocolStrategy = decorate(protocolStrategy));

            return protocolStrategy;
        }

        /// <summary>
        /// Built lazily from the protocol of the undecorated strategy. Example: WireGuard with
        /// post-quantum enabled gets eight layers, from logging out to IPv6. OpenVPN at a manual
        /// location gets six layers: logging, unexpected disconnect, self heal, leak protection,
        /// IPv6 and await state. Otherwise OpenVPN gets seven, with credentials refresh after self
        /// heal. Any other protocol gets only logging and IPv6.
        /// </summary>
        private IEnumerable<Func<IVpnProtocolStrategy, IVpnProtocolStrategy>> BuildDecoratorList(VpnProtocol protocol, ProtocolContext protocolContext)
        {
            yield return strategy => _decoratorFactory.ProtocolLoggingDecorator(strategy);

            switch (protocol)
            {
                case VpnProtocol.WireGuard:
                {
                    yield return strategy => _decoratorFactory.WireguardLeakProtectionDecorator(strategy);
                    yield return strategy => _decoratorFactory.WireGuardReenableKillSwitchDecorator(strategy);
                    yield return strategy => _decoratorFactory.WireguardPhantomDevicesRemoveDecorator(strategy);
                    yield return strategy => _decoratorFactory.WireGuardUnexpectedDisconnectDecorator(strategy);
                    yield return strategy => _decoratorFactory.WireGuardSelfHealDecorator(strategy);
                    if (protocolContext.IsPostQuantumEnabled)
                    {
                        yield return strategy => _decoratorFactory.WireGuardPostQuantumDecorator(strategy);
                    }
                    break;
                }
                case VpnProtocol.OpenVpnTcp:
                case VpnProtocol.OpenVpnUdp:
                {
                    yield return strategy => _decoratorFactory.UnexpectedDisconnectDecorator(strategy, _location);
                    yield return strategy => _decoratorFactory.OpenVpnSelfHealDecorator(strategy);
                    // Credentials refresh is left out when the context marks the location as
                    // manually chosen.
                    if (!protocolContext.IsManualLocation)
                    {
                        yield return strategy => _decoratorFactory.OpenVpnServiceCredentialsRefreshDecorator(strategy);
                    }
                    yield return strategy => _decoratorFactory.OpenVpnLeakProtectionDecorator(strategy, _location);
                    break;
                }
            }

            yield return strategy => _decoratorFactory.Ipv6ProtocolDecorator(strategy);

            // Yielded after the IPv6 layer, so for both OpenVPN protocols the await-state
            // decorator is the outermost one.
            if (protocol is VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp)
            {
                yield return strategy => _decoratorFactory.OpenVpnAwaitStateDecorator(strategy);
            }
        }
    }
}
