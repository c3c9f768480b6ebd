/*
 * Shows a timed header notification after an auto-connect VPN state change, either at once or
 * deferred until the user next returns to the app. The VpnStateChanged handler decides this: if
 * the app is active, the window open and the session unlocked, it publishes immediately; otherwise
 * it arms one flag per unmet condition. The window, session and bring-to-front handlers keep the
 * tracked state current and publish when their own flag is armed.
 * PublishHeaderNotificationByVpnState reads the VPN state at publish time and then clears every
 * flag, so a deferred notification is shown at most once, whichever armed trigger fires first.
 */
using Caliburn.Micro;
using Calvelix.Domain.Computer.Events;
using Calvelix.Domain.Network;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.WiFi;
using Calvelix.Domain.Window.Events;
using Calvelix.Application.Initialization;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Notifications.HomeNotifications.Notifiers;

public class AutoConnectNotifier :
    IHandle<VpnStateChanged>,
    IHandle<WindowStateChanged>,
    IHandle<SessionSwitched>,
    IHandle<AppBroughtToFront>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IWiFiManager _wiFiManager;
    private readonly INetworkObserver _networkObserver;
    private readonly IAppService _appService;

    /// <summary>
    /// Starts true, so until the first WindowStateChanged arrives the window counts as open for the
    /// immediate-display check.
    /// </summary>
    private bool _isWindowOpen = true;
    private bool _isSessionLocked;

    /// <summary>
    /// These flags are set only by the VpnStateChanged handler and cleared only by
    /// SetShowNotificationToFalse.
    /// </summary>
    private bool _shouldShowNotificationOnBringingAppToFront;
    private bool _shouldShowNotificationOnAppOpen;
    private bool _shouldShowNotificationOnUnlock;

    public AutoConnectNotifier(
        IEventAggregator eventAggregator,
        IVpnConnectionManager vpnConnectionManager,
        IWiFiManager wiFiManager,
        INetworkObserver networkObserver,
        IAppService appService)
    {
        _eventAggregator = eventAggregator;
        _vpnConnectionManager = vpnConnectionManager;
        _wiFiManager = wiFiManager;
        _networkObserver = networkObserver;
        _appService = appService;
    }

    public async Task HandleAsync(AppBroughtToFront message, CancellationToken cancellationToken)
    {
        if (!_shouldShowNotificationOnBringingAppToFront)
        {
            return;
        }

        await PublishHeaderNotificationByVpnState();
    }

    public async Task HandleAsync(SessionSwitched message, CancellationToken cancellationToken)
    {
        // Stored before the early returns so the VpnStateChanged handler always sees the latest
        // lock state, even when nothing is published here.
        _isSessionLocked = message.IsLocked;

        // While locked nothing is shown; an armed unlock flag stays set until an unlocking
        // SessionSwitched arrives.
        if (_isSessionLocked)
        {
            return;
        }

        if (!_shouldShowNotificationOnUnlock)
        {
            return;
        }

        await PublishHeaderNotificationByVpnState();
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Clearing first means any newer VPN state change, auto-connect or not, cancels a
        // notification still deferred from an earlier change.
        SetShowNotificationToFalse();

        // Only auto-connect changes are notified, and only while IsPauseVpnDisabled returns true.
        if (message.ConnectionReason != ConnectionReason.AutoConnect ||
            !_vpnConnectionManager.IsPauseVpnDisabled())
        {
            return;
        }

        if (_appService.IsActive() && _isWindowOpen && !_isSessionLocked)
        {
            await PublishHeaderNotificationByVpnState();
            return;
        }

        // Arms one trigger per failed condition. Example: app inactive and session locked arms
        // bring-to-front and unlock; whichever event comes first publishes and clears the other.
        _shouldShowNotificationOnBringingAppToFront = !_appService.IsActive();
        _shouldShowNotificationOnAppOpen = !_isWindowOpen;
        _shouldShowNotificationOnUnlock = _isSessionLocked;
    }

    public async Task HandleAsync(WindowStateChanged message, CancellationToken cancellationToken)
    {
        // Recorded before the flag check so the state stays accurate when no notification is
        // pending.
        _isWindowOpen = message.IsOpen;

        if (!_shouldShowNotificationOnAppOpen)
        {
            return;
        }

        await PublishHeaderNotificationByVpnState();
    }

    private async Task PublishHeaderNotificationByVpnState()
    {
        // The state is read now, not when it changed, so a deferred notification reflects the
        // current connection. Disconnected shows only on a trusted Wi-Fi with the network
        // available; other states publish nothing.
        switch (_vpnConnectionManager.VpnState)
        {
            case VpnState.Connected:
                await PublishHeaderNotification(NotificationType.AutoConnectConnected);
                break;
            case VpnState.Disconnected when await _wiFiManager.IsCurrentWifiTrusted() && _networkObserver.IsNetworkAvailable:
                await PublishHeaderNotification(NotificationType.AutoConnectDisconnected);
                break;
        }

        // Flags are cleared even when no notification matched the current state.
        SetShowNotificationToFalse();
    }

    private async Task PublishHeaderNotification(NotificationType notificationType)
    {
        await _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = true,
            NotificationType = notificationType,
            NotificationDisplay = NotificationDisplay.Timeout
        });
    }

    private void SetShowNotificationToFalse()
    {
        _shouldShowNotificationOnBringingAppToFront = false;
        _shouldShowNotificationOnAppOpen = false;
        _shouldShowNotificationOnUnlock = false;
    }
}
