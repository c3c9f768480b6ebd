/*
 * Bundles the typed hub proxies used to talk to the service into one object. Consumers such as the
 * power-state client take this single dependency and pick the proxy they need through a property.
 * Each proxy pairs a server contract with a client contract. The class holds nothing beyond the
 * references it is given and does not open, start or check any connection itself.
 */
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.ServiceContracts.Application.DeviceInfo.Hubs;
using Calvelix.ServiceContracts.Authentication.Hubs;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.Common.PowerProfile.Hubs;
using Calvelix.ServiceContracts.Diagnostics.Hubs;
using Calvelix.ServiceContracts.DedicatedIp.Hubs;
using Calvelix.ServiceContracts.FeaturesAvailability.Hubs;
using Calvelix.ServiceContracts.KillSwitch;
using Calvelix.ServiceContracts.RestrictedMode.Hubs;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.ServiceContracts.VpnConnection.Hubs;
using Calvelix.ServiceContracts.VpnMessageBridge;
using Calvelix.ServiceContracts.WebContentBlocker.Hubs;
using Calvelix.ServiceContracts.CleanWeb.Hubs;

namespace Calvelix.Infrastructure.ApplicationCommunication;

public class VpnHubConnection : IVpnHubConnection
{
    /// <summary>
    /// Receives eighteen proxies, one per hub contract. Every parameter has a distinct closed
    /// generic type, so a container resolving by type cannot mix them up. Assigning a proxy to the
    /// wrong property would fail to compile.
    /// </summary>
    public VpnHubConnection(IResultHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient> messageBridgeHub,
        IResultHubProxy<IAppSplitTunnelHub, IEmptyHubClient> appSplitTunnelHub,
        IResultHubProxy<IKillSwitchHub, IEmptyHubClient> killSwitchHub,
        IResultHubProxy<IIpSplitTunnelingHub, IEmptyHubClient> ipSplitTunnelHub,
        IResultHubProxy<IBypasserSetupHub, IEmptyHubClient> bypasserSetupHub,
        IResultHubProxy<IFeatureHub, IEmptyHubClient> featureHub,
        IResultHubProxy<IAuthenticationHub, IEmptyHubClient> authenticationHub,
        IResultHubProxy<IDeviceInfoHub, IEmptyHubClient> deviceInfoHub,
        IResultHubProxy<IExternalAuthenticationHub, IEmptyHubClient> externalAuthenticationHub,
        IResultHubProxy<IRestrictedModeHub, IEmptyHubClient> restrictedModeHub,
        IResultHubProxy<IVpnConnectionHub, IEmptyHubClient> vpnConnectionHub,
        IResultHubProxy<IDedicatedIpStorageHub, IEmptyHubClient> dedicatedIpSensitiveStorageHub,
        IResultHubProxy<IVpnConnectionStatisticsHub, IEmptyHubClient> vpnConnectionStatisticsHub,
        IResultHubProxy<IWebContentBlockerHub, IEmptyHubClient> webContentBlockerHub,
        IResultHubProxy<ICleanWebSettingsHub, IEmptyHubClient> cleanWebSettingsHub,
        IResultHubProxy<ITwoFactorAuthenticationHub, IEmptyHubClient> twoFactorAuthenticationHub,
        IResultHubProxy<IPowerStateHub, IEmptyHubClient> powerStateHub,
        IResultHubProxy<IDiagnosticsHubServer, IDiagnosticsHubClient> diagnosticsHub)
    {
        // Each property is set exactly once here and, being get-only, cannot change afterwards.
        // All callers therefore share the same proxy instances for the life of this object.
        AppSplitTunnelHub = appSplitTunnelHub;
        KillSwitchHub = killSwitchHub;
        IpSplitTunnelHub = ipSplitTunnelHub;
        BypasserSetupHub = bypasserSetupHub;
        FeatureHub = featureHub;
        AuthenticationHub = authenticationHub;
        DeviceInfoHub = deviceInfoHub;
        ExternalAuthenticationHub = externalAuthenticationHub;
        // The message bridge parameter is exposed as MessageBridgeProxy rather than under a
        // Hub-suffixed name, and callers must use that name.
        MessageBridgeProxy = messageBridgeHub;
        RestrictedModeHub = restrictedModeHub;
        VpnConnectionHub = vpnConnectionHub;
        // DedicatedIpSensitiveStorageHub wraps IDedicatedIpStorageHub; the property name and the
        // contract name differ.
        DedicatedIpSensitiveStorageHub = dedicatedIpSensitiveStorageHub;
        VpnConnectionStatisticsHub = vpnConnectionStatisticsHub;
        WebContentBlockerHub = webContentBlockerHub;
        TwoFactorAuthenticationHub = twoFactorAuthenticationHub;
        PowerStateHub = powerStateHub;
        CleanWebSettingsHub = cleanWebSettingsHub;
        DiagnosticsHub = diagnosticsHub;
    }

    /// <summary>
    /// Property order differs from constructor order; only names and types matter to callers.
    /// </summary>
    public IResultHubProxy<IAppSplitTunnelHub, IEmptyHubClient> AppSplitTunnelHub { get; }
    public IResultHubProxy<IKillSwitchHub, IEmptyHubClient> KillSwitchHub { get; }
    /// <summary>
    /// DiagnosticsHub and MessageBridgeProxy are the only two proxies whose client type argument is
    /// not IEmptyHubClient.
    /// </summary>
    public IResultHubProxy<IDiagnosticsHubServer, IDiagnosticsHubClient> DiagnosticsHub { get; }
    public IResultHubProxy<IIpSplitTunnelingHub, IEmptyHubClient> IpSplitTunnelHub { get; }
    public IResultHubProxy<IBypasserSetupHub, IEmptyHubClient> BypasserSetupHub { get; }
    public IResultHubProxy<IFeatureHub, IEmptyHubClient> FeatureHub { get; }
    public IResultHubProxy<IAuthenticationHub, IEmptyHubClient> AuthenticationHub { get; }
    public IResultHubProxy<IDeviceInfoHub, IEmptyHubClient> DeviceInfoHub { get; }
    public IResultHubProxy<IExternalAuthenticationHub, IEmptyHubClient> ExternalAuthenticationHub { get; }
    public IResultHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient> MessageBridgeProxy { get; }
    public IResultHubProxy<IRestrictedModeHub, IEmptyHubClient> RestrictedModeHub { get; }
    public IResultHubProxy<IVpnConnectionHub, IEmptyHubClient> VpnConnectionHub { get; }
    public IResultHubProxy<IDedicatedIpStorageHub, IEmptyHubClient> DedicatedIpSensitiveStorageHub { get; }
    public IResultHubProxy<IVpnConnectionStatisticsHub, IEmptyHubClient> VpnConnectionStatisticsHub { get; }
    public IResultHubProxy<IWebContentBlockerHub, IEmptyHubClient> WebContentBlockerHub { get; }
    public IResultHubProxy<ITwoFactorAuthenticationHub, IEmptyHubClient> TwoFactorAuthenticationHub { get; }
    public IResultHubProxy<IPowerStateHub, IEmptyHubClient> PowerStateHub { get; }
    public IResultHubProxy<ICleanWebSettingsHub, IEmptyHubClient> CleanWebSettingsHub { get; }
}
