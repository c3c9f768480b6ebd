/*
 * Persistence contract for the service's settings. Read methods return snapshots for VPN,
 * notification, location, split-tunnelling, analytics, UI and kill-switch settings, and most save
 * methods write one value each. List-valued settings such as recent manual locations, recent
 * locations and favourites are changed through callbacks that receive a list to modify, rather
 * than by passing in a replacement list.
 */
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Service.Persistence;

public interface ISettingsRepository
{
    VpnSettings GetVpnSettings();

    void SaveLastUsedVpnProtocol(int protocol);

    void SaveIsAutoConnectEnabled(bool autoConnectEnabled);

    void SaveVpnProtocol(VpnProtocol vpnProtocol);

    void SaveTrustedNetwork(string ssid);

    void RemoveFromTrustedNetworks(string ssid);

    void SaveIsCleanWebEnabled(bool cleanWebEnabled);

    void SaveIsTransferredDataEnabled(bool isEnabled);

    /// <summary>
    /// Callers change the recent manual locations by mutating the list handed to the callback; no
    /// new list is returned.
    /// </summary>
    void UpdateRecentManualLocations(Action<List<ManualLocation>> updateManualLocations);

    void SaveWireguardKeyPair(KeyPair pair);

    NotificationSettings GetNotificationSettings();

    void SaveIsfVpnStatusNotificationsEnabled(bool notificationsEnabled);

    void SaveKillSwitchNotificationsEnabled(bool killSwitchNotificationsEnabled);

    LocationSettings GetLocationSettings();

    void UpdateRecentLocations(Action<List<Location>> updateRecentLocations);

    void UpdateFavoriteLocations(Action<List<Guid>> updateFavoriteLocations);

    /// <summary>
    /// There are two overloads, so the last location can be saved from either a concrete Location
    /// or an OptimalLocation.
    /// </summary>
    void SaveLastLocation(Location lastLocation);

    void SaveLastLocation(OptimalLocation lastLocation);

    void SaveAutoConnectLocation(Location autoConnectLocation);

    SplitTunnelingSettings GetSplitTunnelingSettings();

    void SaveIsSplitTunnelingEnabled(bool splitTunnelingEnabled);

    void SaveIsReverseAppSplitTunnelingEnabled(bool splitTunnelingEnabled);

    void SaveIsIpSplitTunnelingEnabled(bool ipSplitTunnelingEnabled);

    void SaveSplitTunnelingApplications(List<Domain.Features.SplitTunneling.UserApplication> applications);

    void SaveReverseSplitTunnelingApplications(List<Domain.Features.SplitTunneling.UserApplication> applications);

    void SaveSplitTunnelingWebsites(List<string> domains);

    void SaveBypassedIps(List<SplitTunneling.BypassedIp> bypassedIps);

    AnalyticSettings GetAnalyticSettings();

    void SaveTimeOfFirstConnection(DateTime timeOfFirstConnection);

    /// <summary>
    /// This method takes no argument, so the implementation increments the count instead of the
    /// caller setting it.
    /// </summary>
    void IncreaseTotalConnectionCount();

    UiSettings GetUiSettings();

    void SaveWasKillSwitchExplained();

    void SaveWasIpRotatorInfoShown(bool isIpRotatorInfoShown);

    void SaveWasBackgroundServiceWarningShown();

    KillSwitchSettings GetKillSwitchSettings();

    void SaveKillSwitchEnabled(bool isInternetKillEnabled);

    void SaveIsStrictKillSwitchEnabled(bool isStrict);

    void SaveIsIpRotatorEnabled(bool isIpRotatorEnabled);

    void SaveKillSwitchOption(KillSwitchOptions killSwitchOption);

    /// <summary>
    /// The parameter is nullable, which matches VpnSettings.PauseVpnEnd, so null is an accepted
    /// value.
    /// </summary>
    void SavePauseVpnEnd(DateTime? pauseVpnEnd);
}
