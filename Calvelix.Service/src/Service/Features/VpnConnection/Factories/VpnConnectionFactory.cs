/*
 * Builds VPN connection objects for three cases: a normal connect request, a connect to a manually
 * given host, and the recovery of an earlier connection. Each public entry point opens a child
 * Autofac lifetime scope and initializes the network checker in it. It then builds a
 * VpnConnectionContext and starts a performance transaction tagged with protocol, intent and
 * reason. Next it picks a protocol strategy through a protocol factory resolved from the context.
 * Last, it resolves the IVpnConnection with the strategy, context, location and initial settings
 * as parameters. The child scope is disposed here only when a step throws; on success this code
 * leaves it open.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using Autofac;
using NLog;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Connectors;
using Calvelix.Service.Features.VpnConnection.Connectors.Settings;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities.Windows.Analytics;
using static Calvelix.Service.Features.VpnConnection.Factories.ParameterMethods;
using VpnConnectRequest = Calvelix.Service.Features.VpnConnection.Models.VpnConnectRequest;
using VpnConnectManuallyRequest = Calvelix.Service.Features.VpnConnection.Models.VpnConnectManuallyRequest;
using VpnDisconnectRequest = Calvelix.Service.Features.VpnConnection.Models.VpnDisconnectRequest;
using VpnConnectionState = Calvelix.Service.Features.VpnConnection.Models.VpnConnectionState;

namespace Calvelix.Service.Features.VpnConnection.Factories
{
    public class VpnConnectionFactory : IVpnConnectionFactory
    {
        /// <summary>
        /// Static, so it is shared by all factory instances; only LogConnectionLocationDetails
        /// writes to it.
        /// </summary>
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Parent of the per-connection scopes; every call to CreateVpnConnection begins a fresh
        /// child from it.
        /// </summary>
        private readonly ILifetimeScope _rootScope;

        public VpnConnectionFactory(ILifetimeScope rootScope)
        {
            _rootScope = rootScope;
        }

        /// <summary>
        /// Passes CreateVpnConnectionInternal, so the resulting connection gets
        /// HasPreviouslyConnected = false.
        /// </summary>
        public async Task<IVpnConnection> CreateVpnConnectionWithLocation(VpnConnectRequest request)
        {
            return await CreateVpnConnection(a => CreateVpnConnectionWithLocation(a, request, CreateVpnConnectionInternal));
        }

        public async Task<IVpnConnection> CreateVpnConnectionWithManualLocation(VpnConnectManuallyRequest request)
        {
            return await CreateVpnConnection(a => CreateVpnConnectionWithManualLocation(a, request, CreateVpnConnectionInternal));
        }

        /// <summary>
        /// Same request type and setup as the normal connect path; the only difference is
        /// RecoverVpnConnectionInternal, which sets HasPreviouslyConnected = true.
        /// </summary>
        public async Task<IVpnConnection> RecoverVpnConnectionWithLocation(VpnConnectRequest request)
        {
            return await CreateVpnConnection(a => CreateVpnConnectionWithLocation(a, request, RecoverVpnConnectionInternal));
        }

        /// <summary>
        /// Synchronous despite its Task return type, because manual strategy creation is not
        /// awaited; Task.FromResult wraps the finished connection. Unlike the location path, it
        /// does not log location details.
        /// </summary>
        private static Task<IVpnConnection> CreateVpnConnectionWithManualLocation(
            ILifetimeScope scope,
            VpnConnectManuallyRequest request,
            Func<VpnConnectionContext, IVpnProtocolStrategy, Location, IVpnConnection> createVpnConnectionInternal)
        {
            // The context is named from request.Host rather than from the location's connection
            // name, and it is flagged as manual.
            var context = new VpnConnectionContext(scope, request.ConnectionId, request.Protocol, request.Host, isManualConnection: true);
            // Must run before the using block below, since StartChild reads
            // context.ConnectionTransaction, which is only set here.
            SetupConnectionTransaction(scope, context, request.Protocol, request.ConnectionChangeIntent, request.ConnectionReason);
            // The creation-stage span covers strategy selection and connection resolution, and it
            // closes when the block exits.
            using (context.ConnectionTransaction.StartChild("creation-stage"))
            {
                var protocolStrategy = CreateManualLocationProtocolStrategy(context, request);
                var result = createVpnConnectionInternal(context, protocolStrategy, request.Location);
                return Task.FromResult(result);
            }
        }

        private static async Task<IVpnConnection> CreateVpnConnectionWithLocation(
            ILifetimeScope scope,
            VpnConnectRequest request,
            Func<VpnConnectionContext, IVpnProtocolStrategy, Location, IVpnConnection> createVpnConnectionInternal)
        {
            LogConnectionLocationDetails(request.Location);
            // Dereferences request.Location, so a null Location throws here. CreateVpnConnection
            // then disposes the scope.
            var context = new VpnConnectionContext(scope, request.ConnectionId, request.Protocol, request.Location.ConnectionName, isManualConnection: false);
            SetupConnectionTransaction(scope, context, request.Protocol, request.ConnectionChangeIntent, request.ConnectionReason);

            // A using declaration keeps the span open until the method returns, so it also spans
            // the awaited strategy creation.
            using var _ = context.ConnectionTransaction.StartChild("creation-stage");
            var protocolStrategy = await CreateProtocolStrategy(context, request);
            return createVpnConnectionInternal(context, protocolStrategy, request.Location);
        }

        private static void SetupConnectionTransaction(ILifetimeScope scope, IVpnConnectionContext context, VpnProtocol protocol, ConnectionChangeIntent intent, ConnectionReason reason)
        {
            // Starts the root transaction as "vpn-connection"/"other-stages"; the "creation-stage"
            // spans are started as children of it.
            var transaction = scope.Resolve<IPerformanceTracer>().Start("vpn-connection", "other-stages");
            transaction.SetTag("protocol", protocol.ToString());
            transaction.SetTag("intent", intent.ToString());
            transaction.SetTag("reason", reason.ToString());
            context.SetConnectionTransaction(transaction);
        }

        /// <summary>
        /// The scope is created outside the try. On any exception from preparation, strategy
        /// selection or resolution, it is disposed asynchronously and the exception is rethrown
        /// with its stack intact.
        /// </summary>
        private async Task<IVpnConnection> CreateVpnConnection(Func<ILifetimeScope, Task<IVpnConnection>> createVpnConnection)
        {
            var scope = _rootScope.BeginLifetimeScope();

            try
            {
                // Runs before the creation delegate, so the network checker is initialized before
                // the context, strategy or connection are built in this scope.
                await PrepareServices(scope);
                return await createVpnConnection(scope);
            }
            catch (Exception)
            {
                await scope.DisposeAsync();
                throw;
            }
        }

        private static async Task PrepareServices(ILifetimeScope scope)
        {
            var instance = scope.Resolve<INetworkChecker>();
            await instance.Initialize();
        }

        private static async Task<IVpnProtocolStrategy> CreateProtocolStrategy(VpnConnectionContext context, VpnConnectRequest request)
        {
            var factory = GetProtocolFactory(context, request);
            // Obfuscated locations always use OpenVPN TCP, whatever protocol was requested, unless
            // restricted mode has blocked every OpenVPN port alternative; only then does the
            // requested protocol decide.
            if (request.Location.Type == LocationType.Obfuscated
                && !request.RestrictedModeState.IsAllOpenVpnPortAlternativesBlocked)
            {
                return factory.CreateOpenVpnTcpStrategy();
            }

            var strategy = request.Protocol switch
            {
                VpnProtocol.WireGuard => await factory.CreateWireguardStrategy(),
                VpnProtocol.OpenVpnTcp => factory.CreateOpenVpnTcpStrategy(),
                VpnProtocol.OpenVpnUdp => factory.CreateOpenVpnUdpStrategy(),
                VpnProtocol.Automatic => await factory.CreateAutomaticStrategy(),
                _ => throw CreateExceptionForUnsupportedProtocol(request.Protocol)
            };

            return strategy;
        }

        private static IVpnProtocolStrategy CreateManualLocationProtocolStrategy(VpnConnectionContext context, VpnConnectManuallyRequest request)
        {
            var factory = GetProtocolFactory(context, request);
            // Manual connections accept only the two OpenVPN protocols; WireGuard and Automatic
            // fall to the throwing arm.
            var strategy = request.Protocol switch
            {
                VpnProtocol.OpenVpnTcp => factory.CreateManualOpenVpnTcpStrategy(),
                VpnProtocol.OpenVpnUdp => factory.CreateManualOpenVpnUdpStrategy(),
                _ => throw CreateExceptionForUnsupportedProtocol(request.Protocol)
            };

            return strategy;
        }

        /// <summary>
        /// Called anew inside each GetProtocolFactory overload, so each protocol factory gets a
        /// decorator factory resolved with the same context.
        /// </summary>
        private static IDecoratorFactory GetDecoratorFactory(VpnConnectionContext context)
        {
            return context.Resolve<IDecoratorFactory>(
                TypedParameterOf(context));
        }

        /// <summary>
        /// The overload is chosen by request type; each passes the context, the request and a
        /// decorator factory as typed parameters.
        /// </summary>
        private static IProtocolFactory GetProtocolFactory(VpnConnectionContext context, VpnConnectRequest request)
        {
            return context.Resolve<IProtocolFactory>(
                TypedParameterOf(context),
                TypedParameterOf(request),
                TypedParameterOf(GetDecoratorFactory(context)));
        }

        private static IManualProtocolFactory GetProtocolFactory(VpnConnectionContext context, VpnConnectManuallyRequest request)
        {
            return context.Resolve<IManualProtocolFactory>(
                TypedParameterOf(context),
                TypedParameterOf(request),
                TypedParameterOf(GetDecoratorFactory(context)));
        }

        /// <summary>
        /// Identical to RecoverVpnConnectionInternal except for the HasPreviouslyConnected flag.
        /// The context is passed through ContextParameter instead of TypedParameterOf.
        /// </summary>
        private static IVpnConnection CreateVpnConnectionInternal(VpnConnectionContext context, IVpnProtocolStrategy protocolStrategy, Location location)
        {
            var settings = new VpnConnectionInitialSettings
            {
                HasPreviouslyConnected = false
            };

            return context.Resolve<IVpnConnection>(
                TypedParameterOf(protocolStrategy),
                ContextParameter(context),
                TypedParameterOf(location),
                TypedParameterOf(settings));
        }

        private static IVpnConnection RecoverVpnConnectionInternal(VpnConnectionContext context, IVpnProtocolStrategy protocolStrategy, Location location)
        {
            var settings = new VpnConnectionInitialSettings
            {
                HasPreviouslyConnected = true
            };

            return context.Resolve<IVpnConnection>(
                TypedParameterOf(protocolStrategy),
                ContextParameter(context),
                TypedParameterOf(location),
                TypedParameterOf(settings));
        }

        /// <summary>
        /// Returns rather than throws, so the switch arms above can use it in a throw expression.
        /// </summary>
        private static Exception CreateExceptionForUnsupportedProtocol(VpnProtocol protocol)
        {
            return new InvalidEnumArgumentException($"Protocol {protocol} is not supported for connection");
        }

        private static void LogConnectionLocationDetails(Location location)
        {
            // Null when ConnectionIps is null, which the log prints as NULL. With three IPs it
            // yields "3", formatted with the invariant culture.
            string connectionIpsCount = location.ConnectionIps?.Count.ToString(CultureInfo.InvariantCulture);

            // Each field goes on its own line, and any missing value is printed as the literal
            // NULL instead of an empty string.
            _logger.Info($"Creating connection, {Environment.NewLine}" +
                         $"location connection name: '{location.ConnectionName ?? "NULL"}'," +
                         $"{Environment.NewLine}location connection address: '{location.IpAddress ?? "NULL"}'," +
                         $"{Environment.NewLine}location connection ips count: '{connectionIpsCount ?? "NULL"}'," +
                         $"{Environment.NewLine}location public wg key: '{location.WireguardPublicKey ?? "NULL"}'");
        }
    }
}
