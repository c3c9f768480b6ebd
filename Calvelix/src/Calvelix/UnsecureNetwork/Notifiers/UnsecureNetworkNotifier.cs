/*
 * Decides when to warn about unsecure Wi-Fi. On each network address change, it publishes
 * ShowUnsecureNetworkNotification on the UI thread if a logged-in user, not connected or
 * connecting to the VPN and with auto-connect off, has joined a new unsecure Wi-Fi network and
 * notifications are enabled. It follows login and VPN state messages to remember whether the
 * current VPN connection was started because of an unsecure network. On disconnect, it shows a
 * recommendation dialog if the user ended such a connection on purpose. All state lives in fields
 * that these handlers update, so every decision depends on the order in which messages arrive.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Dialogs;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.WiFi;
using Calvelix.Settings.Observers;
using Calvelix.UnsecureNetwork.Messages;

namespace Calvelix.UnsecureNetwork.Notifiers;

public class UnsecureNetworkNotifier : IHandle<UserLoggedIn>, IHandle<UserLoggedOut>, IHandle<VpnStateChanged>,
    IHandle<NetworkAddressChanged>
{
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly INetworkObserver _networkObserver;
    private readonly SettingsStorage _settingsStorage;
    private readonly IStatusNotificationsObserver _statusNotificationsObserver;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IWiFiManager _wiFiManager;

    /// <summary>
    /// Set on Connected from _isCausedByUnsecureNetwork, so only a connection that passed through
    /// Connecting with the unsecure network reason counts.
    /// </summary>
    private bool _connectedDueToUnsecureNetwork;
    /// <summary>
    /// Holds the reason seen at Connecting until the connection completes or ends.
    /// </summary>
    private bool _isCausedByUnsecureNetwork;
    private bool _isLoggedIn;
    /// <summary>
    /// Last non-empty SSID seen. It starts empty, so the first Wi-Fi network seen counts as new.
    /// </summary>
    private string _previousWifiSsid = string.Empty;

    public UnsecureNetworkNotifier(IWiFiManager wiFiManager, IVpnConnectionManager vpnConnectionManager,
        IEventAggregator eventAggregator, INetworkObserver networkObserver, ILegacyDialogManager dialogManager,
        IStatusNotificationsObserver statusNotificationsObserver, SettingsStorage settingsStorage)
    {
        _wiFiManager = wiFiManager;
        _vpnConnectionManager = vpnConnectionManager;
        _eventAggregator = eventAggregator;
        _networkObserver = networkObserver;
        _dialogManager = dialogManager;
        _statusNotificationsObserver = statusNotificationsObserver;
        _settingsStorage = settingsStorage;
    }

    public async Task HandleAsync(NetworkAddressChanged message, CancellationToken cancellationToken)
    {
        var currentWifiSsid = _wiFiManager.GetWiFiSsid();
        if (await ShouldShowUnsecureNetworkNotification(currentWifiSsid))
            await _eventAggregator.PublishOnUIThreadAsync(new ShowUnsecureNetworkNotification());

        // A null or empty SSID does not overwrite the stored one. So going from "Home" to no Wi-Fi
        // and back to "Home" does not warn again.
        if (!string.IsNullOrEmpty(currentWifiSsid)) _previousWifiSsid = currentWifiSsid;
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        _isLoggedIn = true;
        return Task.CompletedTask;
    }

    public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        _isLoggedIn = false;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case VpnState.Connecting:
                _isCausedByUnsecureNetwork = message.ConnectionReason == ConnectionReason.UnsecureNetwork;
                break;

            case VpnState.Connected:
                _connectedDueToUnsecureNetwork = _isCausedByUnsecureNetwork;
                break;

            // Both flags are cleared after the dialog decision. When Disconnecting is followed by
            // Disconnected, only the first can show the dialog, because by the second the flags
            // are already false.
            case VpnState.Disconnected or VpnState.Disconnecting:
                if (await ShouldShowUnsecureNetworkRecommendationDialog(message.IsDoneWithIntent))
                    await _dialogManager.LegacyShowUnsecureNetworkRecommendationDialog();
                _isCausedByUnsecureNetwork = false;
                _connectedDueToUnsecureNetwork = false;
                break;

            default:
                // Any other VpnState value throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    private static bool IsVpnStateConnectedOrConnecting(VpnState state)
    {
        return state is VpnState.Connected or VpnState.Connecting;
    }

    private async Task<bool> ShouldShowUnsecureNetworkNotification(string? currentWifiSsid)
    {
        // The auto-connect setting is read only when the earlier checks pass. With auto-connect
        // on, no notification is shown.
        var shouldShow = _isLoggedIn && !IsVpnStateConnectedOrConnecting(_vpnConnectionManager.VpnState);
        if (shouldShow) shouldShow = !await _settingsStorage.GetAutoConnectEnabled();

        // Example: current SSID "Cafe", previous "Home", network available, Wi-Fi not secure,
        // notifications on: the notification shows. On the next change while still on "Cafe", the
        // previous SSID equals the current one (an ordinal, case-sensitive compare), so it does
        // not repeat.
        return shouldShow
               && !string.IsNullOrEmpty(currentWifiSsid)
               && _networkObserver.IsNetworkAvailable
               && !_previousWifiSsid.Equals(currentWifiSsid)
               && !_wiFiManager.IsCurrentWifiSecure()
               && _statusNotificationsObserver.IsEnabled;
    }

    private async Task<bool> ShouldShowUnsecureNetworkRecommendationDialog(bool hasDisconnectedWithIntent)
    {
        // The dialog needs an intentional disconnect of a connection that was started for an
        // unsecure network.
        var shouldShow = _isLoggedIn
                         && _connectedDueToUnsecureNetwork
                         && hasDisconnectedWithIntent;

        // Each stored setting is read only if the checks before it passed. The warning must be
        // enabled and auto-connect off, and finally the current Wi-Fi must still be unsecure.
        if (shouldShow) shouldShow = await _settingsStorage.GetIsUnsecureNetworkWarningEnabled();

        if (shouldShow) shouldShow = !await _settingsStorage.GetAutoConnectEnabled();

        return shouldShow && !_wiFiManager.IsCurrentWifiSecure();
    }
}
