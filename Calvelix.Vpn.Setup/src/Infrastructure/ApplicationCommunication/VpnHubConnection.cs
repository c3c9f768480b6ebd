/*
 * Bundles the eight typed hub proxies through which the application talks to the VPN service over
 * SignalR: message bridge, WireGuard, OpenVPN, pause, app and IP split tunnelling, settings and
 * diagnostics. Each proxy is exposed as a read-only property set once in the constructor. The
 * static helpers build such proxies in two steps. WrapVpnTolerant creates a raw proxy by name from
 * an IServiceHubConnection and wraps it, together with that connection, in a VpnTolerantHubProxy.
 * BuildVpnTolerantProxy then adds a LoggingHubProxy around it and a TypedHubProxy on top.
 */
using Calvelix.Domain.Hubs;
using Calvelix.Infrastructure.ApplicationCommunication.HubProxies;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.Settings;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.ServiceContracts.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.ServiceContracts.VpnMessageBridge;
using Microsoft.AspNet.SignalR.Client;
using NLog;
using Calvelix.Infrastructure.Communication.SignalR.Connections;

namespace Calvelix.Infrastructure.ApplicationCommunication
{
    public class VpnHubConnection : IVpnHubConnection
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each argument is stored unchanged in the property whose type matches it, and nothing is
        /// checked for null here.
        /// </summary>
        public VpnHubConnection(
            ITypedHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient> messageBridgeHub,
            ITypedHubProxy<IWireguardConnectionService, IWireguardConnectionHubClient> wireguardConnectionHub,
            ITypedHubProxy<IPauseVpnService, IPauseVpnHubClient> pauseVpnHub,
            ITypedHubProxy<IAppSplitTunnelHub, IAppSplitTunnelHubClient> appSplitTunnelHub,
            ITypedHubProxy<ISettingsService, ICalvelixSettingsHubClient> calvelixSettingsHub,
            ITypedHubProxy<IOpenVpnService, IOpenVpnConnectionHubClient> openVpnConnectionHub,
            ITypedHubProxy<IDiagnosticsService, IDiagnosticsHubClient> diagnosticsHub,
            ITypedHubProxy<IIpSplitTunnelingService, IIpSplitTunnelHubClient> ipSplitTunnelHub)
        {
            MessageBridgeProxy = messageBridgeHub;
            PauseVpnHub = pauseVpnHub;
            AppSplitTunnelHub = appSplitTunnelHub;
            CalvelixSettingsHub = calvelixSettingsHub;
            OpenVpnConnectionHub = openVpnConnectionHub;
            WireguardConnectionHub = wireguardConnectionHub;
            DiagnosticsHub = diagnosticsHub;
            IpSplitTunnelHub = ipSplitTunnelHub;
        }

        public ITypedHubProxy<IPauseVpnService, IPauseVpnHubClient> PauseVpnHub { get; }

        public ITypedHubProxy<IAppSplitTunnelHub, IAppSplitTunnelHubClient> AppSplitTunnelHub { get; }

        public ITypedHubProxy<ISettingsService, ICalvelixSettingsHubClient> CalvelixSettingsHub { get; }

        public ITypedHubProxy<IOpenVpnService, IOpenVpnConnectionHubClient> OpenVpnConnectionHub { get; }

        public ITypedHubProxy<IWireguardConnectionService, IWireguardConnectionHubClient> WireguardConnectionHub { get; }

        public ITypedHubProxy<IDiagnosticsService, IDiagnosticsHubClient> DiagnosticsHub { get; }

        public ITypedHubProxy<IIpSplitTunnelingService, IIpSplitTunnelHubClient> IpSplitTunnelHub { get; }

        public ITypedHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient> MessageBridgeProxy { get; }

        /// <summary>
        /// Writes a log line on every call, then asks connection for a proxy named proxyName and
        /// passes that same connection to the wrapper; the result is meant as input to
        /// BuildVpnTolerantProxy.
        /// </summary>
        public static VpnTolerantHubProxy WrapVpnTolerant(IServiceHubConnection connection, string proxyName)
        {
            Logger.Info("Wrapping hub proxy into a VPN tolerant proxy");
            return new VpnTolerantHubProxy(connection.CreateProxy(proxyName), connection);
        }

        public static ITypedHubProxy<TServer, TClient> BuildVpnTolerantProxy<TServer, TClient>(VpnTolerantHubProxy tolerantProxy)
        {
            // Calls made through the result pass the typed layer first, then the logging layer,
            // then the tolerant wrapper. Nothing here ties TServer and TClient to the hub name the
            // wrapper was created with, so the caller must pair them correctly.
            return new TypedHubProxy<TServer, TClient>(BuildLoggingProxy(tolerantProxy));
        }

        private static IHubProxy BuildLoggingProxy(IHubProxy hubProxy)
        {
            Logger.Info("Building Logging hub proxy");
            return new LoggingHubProxy(hubProxy);
        }
    }
}
