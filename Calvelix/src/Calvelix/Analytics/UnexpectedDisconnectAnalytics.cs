/*
 * Detects a VPN that went off while the app was hidden and reports it as an UnexpectedDisconnect
 * screen view when the window comes back. Hiding, closing or minimising the window records whether
 * the VPN was connected at that moment. Bringing the window to front or reopening it checks that
 * record against the current state and then clears it. The shared flag links each hide to the next
 * show, so a show with no hide before it never reports.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Shutdown.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Window.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.WiFi;

namespace Calvelix.Analytics;

public class UnexpectedDisconnectAnalytics : IHandle<WindowStateChanged>, IHandle<AppBroughtToFront>, IHandle<ApplicationHideRequested>
{
    private readonly IAnalyticsController _analyticsController;
    private readonly IUserManager _userManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IWiFiManager _wiFiManager;

    /// <summary>
    /// This flag is set only when the window is hidden and is cleared on every show, so each hide
    /// is judged at most once.
    /// </summary>
    private bool _wasVpnOnWhenAppMinimizedOrClosed;

    public UnexpectedDisconnectAnalytics(
        IAnalyticsController analyticsController,
        IVpnConnectionManager vpnConnectionManager,
        IUserManager userManager,
        IWiFiManager wiFiManager)
    {
        _analyticsController = analyticsController;
        _vpnConnectionManager = vpnConnectionManager;
        _userManager = userManager;
        _wiFiManager = wiFiManager;
    }

    public async Task HandleAsync(AppBroughtToFront message, CancellationToken cancellationToken)
    {
        await TriggerEvent();
    }

    public Task HandleAsync(ApplicationHideRequested message, CancellationToken cancellationToken)
    {
        SetStateOnWindowCloseOrMinimize();

        return Task.CompletedTask;
    }

    public async Task HandleAsync(WindowStateChanged message, CancellationToken cancellationToken)
    {
        if (message.IsOpen)
        {
            await TriggerEvent();
        }
        else
        {
            SetStateOnWindowCloseOrMinimize();
        }
    }

    private void SetStateOnWindowCloseOrMinimize()
    {
        _wasVpnOnWhenAppMinimizedOrClosed = _vpnConnectionManager.VpnState == VpnState.Connected;
    }

    private async Task TriggerEvent()
    {
        // All four conditions must hold: connected at hide time, now Disabled rather than merely
        // Disconnected, a user logged in, and the current Wi-Fi not trusted. The Wi-Fi check is
        // awaited last and runs only if the others pass.
        var isDisconnectInOpenedApp = _wasVpnOnWhenAppMinimizedOrClosed
                                      && _vpnConnectionManager.VpnState == VpnState.Disabled
                                      && _userManager.IsUserLoggedIn()
                                      && !await _wiFiManager.IsCurrentWifiTrusted();

        // The flag is reset before the send, so a failing analytics call still leaves it cleared.
        _wasVpnOnWhenAppMinimizedOrClosed = false;

        if (isDisconnectInOpenedApp)
        {
            await _analyticsController.TriggerScreenViewEvent("UnexpectedDisconnect");
        }
    }
}
