/*
 * Exposes one typed hub proxy per remote feature area, so callers reach every service hub through
 * a single connection object. In each proxy, the first type argument is the server hub contract
 * and the second is a client contract. Most proxies use IEmptyHubClient as that second argument.
 * Only MessageBridgeProxy and DiagnosticsHub pair their server contract with a dedicated client
 * contract. Hub contracts are drawn from many ServiceContracts namespaces, which is why the import
 * list is long. The property getters are read-only, so the set of proxies is fixed by this
 * interface.
 */
using Calvelix.Communication.Internal.Client;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.ServiceContracts.Application.DeviceInfo.Hubs;
using Calvelix.ServiceContracts.Authentication;
using Calvelix.ServiceContracts.Authentication.Hubs;
using Calvelix.ServiceContracts.CleanWeb.Hubs;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.Common.PowerProfile.Hubs;
using Calvelix.ServiceContracts.Diagnostics.Hubs;
using Calvelix.ServiceContracts.DedicatedIp;
using Calvelix.ServiceContracts.DedicatedIp.Hubs;
using Calvelix.ServiceContracts.KillSwitch;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.ServiceContracts.FeaturesAvailability.Hubs;
using Calvelix.ServiceContracts.RestrictedMode.Hubs;
using Calvelix.ServiceContracts.VPN;
using Calvelix.ServiceContracts.VpnConnection.Hubs;
using Calvelix.ServiceContracts.VpnMessageBridge;
using Calvelix.ServiceContracts.WebContentBlocker.Hubs;

namespace Calvelix.Infrastructure.ApplicationCommunication;

public interface IVpnHubConnection
{
    IResultHubProxy<IAppSplitTunnelHub, IEmptyHubClient> AppSplitTunnelHub { get; }
    IResultHubProxy<IKillSwitchHub, IEmptyHubClient> KillSwitchHub { get; }
    IResultHubProxy<IIpSplitTunnelingHub, IEmptyHubClient> IpSplitTunnelHub { get; }
    IResultHubProxy<IBypasserSetupHub, IEmptyHubClient> BypasserSetupHub { get; }
    IResultHubProxy<IFeatureHub, IEmptyHubClient> FeatureHub { get; }
    IResultHubProxy<IAuthenticationHub, IEmptyHubClient> AuthenticationHub { get; }
    IResultHubProxy<IDeviceInfoHub, IEmptyHubClient> DeviceInfoHub { get; }
    IResultHubProxy<IExternalAuthenticationHub, IEmptyHubClient> ExternalAuthenticationHub { get; }
    /// <summary>
    /// Unlike most properties here, this proxy's second type argument is IVpnMessageBridgeHubClient
    /// rather than IEmptyHubClient.
    /// </summary>
    IResultHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient> MessageBridgeProxy { get; }
    IResultHubProxy<IRestrictedModeHub, IEmptyHubClient> RestrictedModeHub { get; }
    IResultHubProxy<IVpnConnectionHub, IEmptyHubClient> VpnConnectionHub { get; }
    /// <summary>
    /// The property is named DedicatedIpSensitiveStorageHub, while its hub contract type is
    /// IDedicatedIpStorageHub.
    /// </summary>
    IResultHubProxy<IDedicatedIpStorageHub, IEmptyHubClient> DedicatedIpSensitiveStorageHub { get; }
    IResultHubProxy<IVpnConnectionStatisticsHub, IEmptyHubClient> VpnConnectionStatisticsHub { get; }
    IResultHubProxy<IWebContentBlockerHub, IEmptyHubClient> WebContentBlockerHub { get; }
    IResultHubProxy<ITwoFactorAuthenticationHub, IEmptyHubClient> TwoFactorAuthenticationHub { get; }
    IResultHubProxy<IPowerStateHub, IEmptyHubClient> PowerStateHub { get; }
    IResultHubProxy<ICleanWebSettingsHub, IEmptyHubClient> CleanWebSettingsHub { get; }
    /// <summary>
    /// This is the other proxy with its own client contract, IDiagnosticsHubClient, instead of
    /// IEmptyHubClient.
    /// </summary>
    IResultHubProxy<IDiagnosticsHubServer, IDiagnosticsHubClient> DiagnosticsHub { get; }
}
