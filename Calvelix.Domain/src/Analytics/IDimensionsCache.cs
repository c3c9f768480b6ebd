/*
 * Contract for a store of analytics dimension values. It declares handlers for fourteen
 * Caliburn.Micro message types, such as VPN state, split tunneling and dark mode changes, plus
 * Update methods for values set by direct call. GetCustomDimensions and GetDisconnectState return
 * the stored values as string maps.
 */
using Caliburn.Micro;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.Experiments.Models;
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Domain.Analytics;

/// <summary>
/// Each IHandle&lt;T&gt; is called only after the implementation is subscribed to a Caliburn.Micro
/// event aggregator; no subscription is declared here.
/// </summary>
public interface IDimensionsCache:
    IHandle<AppSplitTunnelStatusChanged>,
    IHandle<ReverseAppSplitTunnelStatusChanged>,
    IHandle<WebsitesSplitTunnelStatusChanged>,
    IHandle<SplitTunneledAppsChanged>,
    IHandle<ReverseSplitTunneledAppsChanged>,
    IHandle<SplitTunneledWebsitesChanged>,
    IHandle<DedicatedIpStatusChanged>,
    IHandle<VpnStateChanged>,
    IHandle<CleanWebChanged>,
    IHandle<CrashReportingChanged>,
    IHandle<DarkModeChanged>,
    IHandle<AutoConnectStatusChanged>,
    IHandle<AutoConnectLocationChanged>,
    IHandle<WebContentBlockerStateChanged>
{
    /// <summary>
    /// Its three flags and their defaults match IAnalyticsController.TriggerEvent, so a caller can
    /// pass the same choice through unchanged.
    /// </summary>
    public Task<Dictionary<string, string>> GetCustomDimensions(bool isWithAddressInformation = false,
        bool isWithUserInfo = true,
        bool isWithQuickAutoConnectInfo = true);

    public Dictionary<string, string> GetDisconnectState();

    public Task UpdateExternalUserData(ExternalUserDataInfo info);

    public void UpdateUser(User user);

    /// <summary>
    /// Unlike the other Update methods it returns a bool, and the implementation decides what that
    /// bool means.
    /// </summary>
    public bool UpdateLocalNetworkVisibility(bool isVisible);

    public void UpdateKillSwitchStatus(bool isOn);

    public void UpdateTrustedNetworksCount(int count);

    public void UpdateStartWithOs(bool isOn);

    public void UpdateProtocol(VpnProtocol protocol);

    public void UpdateIpRotatorStatus(bool isOn);

    public void UpdateNumberOfReferralLinkCopies(int times);

    public void UpdateNumberOfTicketsSent(int number);

    public void UpdateExperiments(IReadOnlyList<Experiment> experiments);

    public void ClearUser();

    public void UpdateRestrictionModeStatus(bool isOn);

    public void UpdateOptimalLocationType(OptimalLocationType type);

    public void UpdateMultiHopCustomDimensions(object location, MultiHopState mhState);

    public void Initialize();
}
