/*
 * Declares one VPN service connection that exposes a typed hub proxy for each feature area: pause,
 * app and IP split tunneling, settings, OpenVPN, WireGuard, diagnostics and a message bridge. Each
 * property pairs a server contract with a client contract. Per ITypedHubProxy, calls are written
 * against the server contract and subscriptions name methods of the client contract.
 */
using Calvelix.Domain.Hubs;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.ServiceContracts.Hubs.ServerInitializedHub;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.Settings;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.ServiceContracts.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.ServiceContracts.VpnMessageBridge;

namespace Calvelix.Infrastructure.ApplicationCommunication;

public interface IVpnHubConnection
{
    ITypedHubProxy<IPauseVpnService, IPauseVpnHubClient> PauseVpnHub { get; }
    ITypedHubProxy<IAppSplitTunnelHub, IAppSplitTunnelHubClient> AppSplitTunnelHub { get; }
    ITypedHubProxy<ISettingsService, ICalvelixSettingsHubClient> CalvelixSettingsHub { get; }
    ITypedHubProxy<IOpenVpnService, IOpenVpnConnectionHubClient> OpenVpnConnectionHub { get; }
    ITypedHubProxy<IWireguardConnectionService, IWireguardConnectionHubClient> WireguardConnectionHub { get; }
    ITypedHubProxy<IDiagnosticsService, IDiagnosticsHubClient> DiagnosticsHub { get; }
    ITypedHubProxy<IIpSplitTunnelingService, IIpSplitTunnelHubClient> IpSplitTunnelHub { get; }
    ITypedHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient> MessageBridgeProxy { get; }
}
