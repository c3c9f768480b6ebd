/*
 * Publishes the header notice that the rotating IP feature is back on or not available. It tracks
 * window, dashboard, session and availability state from incoming events. When availability
 * changes while the app is active, the window is open and the session is unlocked, the notice is
 * shown at once. Otherwise one or more pending flags are set, and the matching later event (app
 * brought to front, window state change, unlock) shows it. Showing requires a collapsed dashboard,
 * a disconnected VPN, no transit location and the rotator enabled in settings. Every display
 * attempt clears all pending flags.
 */
using System.Threading.Tasks;
using System.Threading;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Domain.Computer.Events;
using Calvelix.Domain.IpRotator;
using Calvelix.Domain.IpRotator.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.Window.Events;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Notifications.HomeNotifications.Notifiers;

public class RotatingIpHeaderNotifier :
    IHandle<IpRotatorAvailabilityChanged>,
    IHandle<WindowStateChanged>,
    IHandle<VpnStateChanged>,
    IHandle<DashboardStateChanged>,
    IHandle<SessionSwitched>,
    IHandle<AppBroughtToFront>
{
    private readonly IIpRotatorStatusStatistics _ipRotatorStatusStatistics;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly SettingsStorage _settingsStorage;

    private bool _isSessionLocked;

    /// <summary>
    /// Treated as open and available until a message reports otherwise.
    /// </summary>
    private bool _isWindowOpen = true;
    private bool _isDashboardExpanded;
    private bool _isIpRotatorAvailable = true;

    /// <summary>
    /// The three pending flags are written only by the availability handler and are all cleared
    /// after each display attempt.
    /// </summary>
    private bool _shouldShowIpRotatorAvailabilityOnBringingAppToFront;
    private bool _shouldShowIpRotatorAvailabilityOnAppOpen;
    private bool _shouldShowIpRotatorAvailabilityOnUnlock;

    public RotatingIpHeaderNotifier(
        IEventAggregator eventAggregator,
        IIpRotatorStatusStatistics ipRotatorStatusStatistics,
        IVpnConnectionManager vpnConnectionManager,
        SettingsStorage settingsStorage)
    {
        _eventAggregator = eventAggregator;
        _settingsStorage = settingsStorage;
        _ipRotatorStatusStatistics = ipRotatorStatusStatistics;
        _vpnConnectionManager = vpnConnectionManager;
    }

    public async Task HandleAsync(AppBroughtToFront message, CancellationToken cancellationToken)
    {
        if (!_shouldShowIpRotatorAvailabilityOnBringingAppToFront)
        {
            return;
        }

        // The flags are cleared even when the show conditions fail, so a deferred notice is
        // attempted once only.
        await ManageRotatingIpStatusDisplay();
    }

    public async Task HandleAsync(DashboardStateChanged message, CancellationToken cancellationToken)
    {
        _isDashboardExpanded = message.IsExpanded;
        // Collapsing the dashboard hides the notice; expanding it only records the state, which
        // later blocks showing.
        if (!_isDashboardExpanded)
        {
            await PublishRotatingIpNotification(false);
        }
    }

    public async Task HandleAsync(IpRotatorAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // The availability is stored before the change check, so later hides publish the right
        // notification type even when nothing changed.
        _isIpRotatorAvailable = message.IsAvailable;
        if (!message.HasAvailabilityChanged)
        {
            return;
        }

        if (AppSingleInstance.IsActive && _isWindowOpen && !_isSessionLocked)
        {
            await ManageRotatingIpStatusDisplay();
        }
        else
        {
            // Each deferral overwrites all three flags: with the app inactive and the window
            // closed, both the front and open flags are set, and whichever event comes first shows
            // the notice and clears both.
            _shouldShowIpRotatorAvailabilityOnBringingAppToFront = !AppSingleInstance.IsActive;
            _shouldShowIpRotatorAvailabilityOnAppOpen = !_isWindowOpen;
            _shouldShowIpRotatorAvailabilityOnUnlock = _isSessionLocked;
        }
    }

    public async Task HandleAsync(SessionSwitched message, CancellationToken cancellationToken)
    {
        _isSessionLocked = message.IsLocked;
        // Locking only records the state; a pending notice is shown on unlock.
        if (_isSessionLocked)
        {
            return;
        }

        if (!_shouldShowIpRotatorAvailabilityOnUnlock)
        {
            return;
        }

        await ManageRotatingIpStatusDisplay();
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Any state other than Disconnected or disconnecting hides the notice.
        if (message.State != VpnState.Disconnected && !message.State.IsDisconnecting())
        {
            await PublishRotatingIpNotification(false);
        }
    }

    public async Task HandleAsync(WindowStateChanged message, CancellationToken cancellationToken)
    {
        _isWindowOpen = message.IsOpen;
        // The pending flag is checked whether the window opened or closed.
        if (!_shouldShowIpRotatorAvailabilityOnAppOpen)
        {
            return;
        }

        await ManageRotatingIpStatusDisplay();
    }

    private async Task PublishRotatingIpNotification(bool isVisible)
    {
        // Hiding is always published; showing is skipped during a manual connection. The type
        // follows the stored availability: available gives RotatingIpBackOn, unavailable gives
        // RotatingIpNotAvailable.
        if (!isVisible || !_vpnConnectionManager.IsManualConnection)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
            {
                IsActive = isVisible,
                NotificationType = _isIpRotatorAvailable ? NotificationType.RotatingIpBackOn : NotificationType.RotatingIpNotAvailable,
                NotificationDisplay = NotificationDisplay.Timeout
            });
        }
    }

    private async Task ManageRotatingIpStatusDisplay()
    {
        await PublishIpRotatorAvailabilityStatus();
        SetShowRotatorStatusToFalse();
    }

    private async Task PublishIpRotatorAvailabilityStatus()
    {
        if (!await ShouldShowIpRotatorAvailabilityStatus())
        {
            return;
        }

        if (!_isIpRotatorAvailable)
        {
            // The error count grows only when a not-available notice is about to be shown.
            _ipRotatorStatusStatistics.IncrementIpRotatorErrorCount();
        }

        await PublishRotatingIpNotification(true);
    }

    private async Task<bool> ShouldShowIpRotatorAvailabilityStatus()
    {
        // Settings are read only after the in-memory checks pass.
        var showIpRotatorNotification = !_isDashboardExpanded
                                        && _vpnConnectionManager.VpnState == VpnState.Disconnected
                                        && _vpnConnectionManager.MostRecentLocation.TransitLocation.HasValue == false;
        if (showIpRotatorNotification)
        {
            showIpRotatorNotification = await _settingsStorage.GetIsIpRotatorEnabled();
        }

        return showIpRotatorNotification;
    }

    private void SetShowRotatorStatusToFalse()
    {
        _shouldShowIpRotatorAvailabilityOnBringingAppToFront = _shouldShowIpRotatorAvailabilityOnAppOpen = _shouldShowIpRotatorAvailabilityOnUnlock = false;
    }
}
