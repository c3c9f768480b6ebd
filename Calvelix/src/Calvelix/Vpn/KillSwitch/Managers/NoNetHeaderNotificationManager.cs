/*
 * Decides which header notification to show when network, VPN or kill-switch state changes:
 * Offline, NoNet, KillSwitchOn or KillSwitchDrop. Handlers hide stale notifications before showing
 * a new one. Kill-switch state is asked from the client at the moment of each decision rather than
 * cached.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.HeaderNotifications;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Notifications.HomeNotifications.Types;


namespace Calvelix.Vpn.KillSwitch.Managers;

public class NoNetHeaderNotificationManager : IHandle<NetworkAvailabilityChanged>, IHandle<VpnHasNetworkChanged>, IHandle<InternetKilledChanged>,
    IHandle<VpnStateChanged>
{
    private readonly IHeaderNotificationNotifier _notifier;
    private readonly INetworkObserver _networkObserver;
    private readonly IKillSwitchClient _killSwitchClient;

    public NoNetHeaderNotificationManager(IHeaderNotificationNotifier notifier, INetworkObserver networkObserver,
        IKillSwitchClient killSwitchClient)
    {
        _networkObserver = networkObserver;
        _killSwitchClient = killSwitchClient;
        _notifier = notifier;
    }

    /// <summary>
    /// Reads the observer on each access, so the value reflects the network state at the time of
    /// the call.
    /// </summary>
    private bool IsDisconnectedFromNetwork => !_networkObserver.IsNetworkAvailable;

    /// <summary>
    /// Only the kill switch turning off matters here. Turning on is left to the VPN events.
    /// </summary>
    public async Task HandleAsync(InternetKilledChanged message, CancellationToken cancellationToken)
    {
        if (message.IsKilled) return;

        await HideKillSwitchNotifications();
    }

    public async Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
    {
        if (message.IsAvailable)
        {
            await _notifier.Hide(NotificationType.Offline);
            return;
        }

        await _notifier.Show(NotificationType.Offline);
    }

    /// <summary>
    /// Priority when the VPN has no network: no physical network shows Offline; otherwise an
    /// enabled kill switch shows KillSwitchOn; otherwise NoNet is shown. Regaining network hides
    /// all four types.
    /// </summary>
    public async Task HandleAsync(VpnHasNetworkChanged message, CancellationToken cancellationToken)
    {
        if (message.HasNetwork)
        {
            await HideOfflineNotifications();
            return;
        }

        if (IsDisconnectedFromNetwork)
        {
            await _notifier.Show(NotificationType.Offline);
            return;
        }

        if (await IsKillSwitchActive())
        {
            await _notifier.Show(NotificationType.KillSwitchOn);
            return;
        }

        await _notifier.Show(NotificationType.NoNet);
    }

    /// <summary>
    /// Disconnecting states are skipped entirely. Every other state first clears all four
    /// notifications, so at most one is shown afterward. An unintended Disconnected shows NoNet.
    /// Only Connecting with the kill switch enabled continues. A Regular connection reason shows
    /// KillSwitchDrop; otherwise KillSwitchOn is shown unless the change was intentional.
    /// </summary>
    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State.IsDisconnecting()) return;

        await HideOfflineNotifications();

        if (message.State == VpnState.Disconnected && !message.IsDoneWithIntent)
        {
            await _notifier.Show(NotificationType.NoNet);
            return;
        }

        if (!await ShouldShowKillSwitchNotification(message.State)) return;

        if (message.ConnectionReason == ConnectionReason.Regular)
        {
            await _notifier.Show(NotificationType.KillSwitchDrop);
            return;
        }

        if (message.IsDoneWithIntent) return;

        await _notifier.Show(NotificationType.KillSwitchOn);
    }

    private async Task HideOfflineNotifications()
    {
        await _notifier.Hide(NotificationType.Offline);
        await _notifier.Hide(NotificationType.NoNet);
        await HideKillSwitchNotifications();
    }

    private async Task HideKillSwitchNotifications()
    {
        await _notifier.Hide(NotificationType.KillSwitchDrop);
        await _notifier.Hide(NotificationType.KillSwitchOn);
    }

    /// <summary>
    /// Every state except Connecting yields false without calling the kill-switch client.
    /// </summary>
    private async Task<bool> ShouldShowKillSwitchNotification(VpnState vpnState)
    {
        return vpnState switch
        {
            VpnState.Connecting => await IsKillSwitchActive(),
            _ => false
        };
    }

    /// <summary>
    /// Uses the result's ValueOrDefault, so the answer falls back to the default for bool whenever
    /// the result carries no value.
    /// </summary>
    private async Task<bool> IsKillSwitchActive()
    {
        var result = await _killSwitchClient.IsInternetKillEnabledAsync();
        return result.ValueOrDefault;
    }
}
