/*
 * Suggests VPN protection on unsecure Wi-Fi. When the network address changes to a new, unsecure
 * SSID while a logged-in user is not connected or connecting and auto-connect is off, it shows a
 * notification that quick-connects. When the user later deliberately disconnects a session that
 * notification started, it shows a recommendation dialog. Login events, VPN state events and the
 * last seen SSID are kept in fields, so what each handler decides depends on the earlier events it
 * received.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.WiFi;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.VPN.UnsecureNetwork.Managers
{
    public class UnsecureNetworkNotificationManager :
        IHandle<UserLoggedIn>,
        IHandle<UserLoggedOut>,
        IHandle<VpnStateChanged>,
        IHandle<NetworkAddressChanged>
    {
        private readonly ILegacyDialogManager _dialogManager;
        private readonly INetworkObserver _networkObserver;
        private readonly SettingsStorage _settingsStorage;
        private readonly VpnService _vpnService;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IAnalyticsController _analyticsController;
        private readonly IWiFiManager _wiFiManager;
        private readonly ICustomNotificationNotifier _notifier;

        /// <summary>
        /// _isCausedByUnsecureNetwork records why the current attempt began and is set on
        /// Connecting. _connectedDueToUnsecureNetwork copies it only once Connected, so a failed
        /// attempt never marks the session. Both are cleared on Disconnected.
        /// </summary>
        private bool _connectedDueToUnsecureNetwork;
        private bool _isCausedByUnsecureNetwork;
        private bool _isLoggedIn;
        /// <summary>
        /// Starts empty, so the first non-empty SSID seen always counts as a change.
        /// </summary>
        private string _previousWifiSsid = String.Empty;

        public UnsecureNetworkNotificationManager(
            IWiFiManager wiFiManager,
            IVpnConnectionManager vpnConnectionManager,
            INetworkObserver networkObserver,
            ILegacyDialogManager dialogManager,
            SettingsStorage settingsStorage,
            ICustomNotificationNotifier notifier,
            IAnalyticsController analyticsController,
            VpnService vpnService)
        {
            _wiFiManager = wiFiManager;
            _vpnConnectionManager = vpnConnectionManager;
            _networkObserver = networkObserver;
            _dialogManager = dialogManager;
            _settingsStorage = settingsStorage;
            _notifier = notifier;
            _analyticsController = analyticsController;
            _vpnService = vpnService;
        }

        public async Task HandleAsync(NetworkAddressChanged message, CancellationToken cancellationToken)
        {
            var currentWifiSsid = _wiFiManager.GetWiFiSsid();

            // The check runs before _previousWifiSsid is updated, so it compares against the SSID
            // from before this change.
            if (await ShouldShowUnsecureNetworkNotification(currentWifiSsid))
            {
                await _notifier.Show(new NotificationModel
                {
                    Type = NotificationType.Action,
                    CategoryType = NotificationCategoryType.VpnUnsecureNetworkDetected,
                    MainText = Texts.UnsecureNetwork_Detected_Heading,
                    Description = Texts.UnsecureNetwork_Detected_Description,
                    PrimaryAction =
                    (
                        text: Texts.UnsecureNetwork_Detected_PrimaryAction_Text,
                        action: async () => { await QuickConnect(); }
                    ),
                    ShownAnalyticsModel = new AnalyticsModel
                    {
                        Label = "UnsecureNetworkDetected"
                    },
                    IsSuggestToTurnOffFeatureEnabled = true
                });
            }
            // An empty SSID, as on a wired or absent Wi-Fi link, leaves the stored SSID alone. For
            // example, moving from Wi-Fi "A" to a cable and back to "A" does not notify again.
            if (!string.IsNullOrEmpty(currentWifiSsid))
            {
                _previousWifiSsid = currentWifiSsid;
            }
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
                    // Each new Connecting overwrites the reason, so only the latest attempt
                    // counts. QuickConnect uses the UnsecureNetwork reason, which is what sets
                    // this to true.
                    _isCausedByUnsecureNetwork = message.ConnectionReason == ConnectionReason.UnsecureNetwork;
                    break;
                case VpnState.Connected:
                    _connectedDueToUnsecureNetwork = _isCausedByUnsecureNetwork;
                    break;
                case VpnState.Disconnected:
                    // The flags are read before they are cleared below. IsDoneWithIntent limits
                    // the dialog to disconnects with intent, not drops.
                    if (await ShouldShowUnsecureNetworkRecommendationDialog(message.IsDoneWithIntent))
                    {
                        await _dialogManager.LegacyShowUnsecureNetworkRecommendationDialog();
                    }

                    _isCausedByUnsecureNetwork = false;
                    _connectedDueToUnsecureNetwork = false;
                    break;
                case VpnState.Reconnecting:
                case VpnState.Disconnecting: break;
                // Any VPN state not listed above throws.
                default: throw new ArgumentException("Unknown VPN state");
            }
        }

        private async Task QuickConnect()
        {
            // Brings the app window forward before connecting, since this runs from a notification
            // action.
            AppSingleInstance.FireBringToFront();
            await _vpnService.QuickConnect(ConnectionChangeIntent.QuickConnect, ConnectionReason.UnsecureNetwork);
            // The analytics call is not awaited and runs only after QuickConnect returns.
            _analyticsController.TriggerButtonClickEvent(
                    "Notification",
                    "UnsecureNetworkDetectedConnect")
                .Forget();
        }

        private async Task<bool> ShouldShowUnsecureNetworkNotification(string currentWifiSsid)
        {
            // The && operator short-circuits, so the awaited auto-connect setting is read only
            // after the login and VPN state checks pass. A Reconnecting state does not block the
            // notification.
            return _isLoggedIn &&
                   !IsVpnStateConnectedOrConnecting(_vpnConnectionManager.VpnState) &&
                   await _settingsStorage.GetAutoConnectEnabled() == false &&
                   !string.IsNullOrEmpty(currentWifiSsid) &&
                   _networkObserver.IsNetworkAvailable &&
                   !_previousWifiSsid.Equals(currentWifiSsid, StringComparison.Ordinal) &&
                   _wiFiManager.IsCurrentWifiSecure() == false;
        }

        /// <summary>
        /// Only Connected and Connecting count here. Reconnecting and Disconnecting do not.
        /// </summary>
        private static bool IsVpnStateConnectedOrConnecting(VpnState state) => state is VpnState.Connected or VpnState.Connecting;

        private async Task<bool> ShouldShowUnsecureNetworkRecommendationDialog(bool hasDisconnectedWithIntent)
        {
            // The dialog needs a session started from the unsecure-network notification, a
            // disconnect with intent, the warning setting turned on, auto-connect turned off, and
            // current Wi-Fi that is still not secure.
            return _isLoggedIn &&
                   _connectedDueToUnsecureNetwork &&
                   hasDisconnectedWithIntent &&
                   await _settingsStorage.GetIsUnsecureNetworkWarningEnabled() == true &&
                   await _settingsStorage.GetAutoConnectEnabled() == false &&
                   _wiFiManager.IsCurrentWifiSecure() == false;
        }
    }
}
