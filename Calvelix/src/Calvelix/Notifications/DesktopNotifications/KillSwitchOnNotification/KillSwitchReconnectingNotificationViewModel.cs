/*
 * Tells the user that the VPN is reconnecting after a drop while the kill switch is on, but only
 * if the attempt lasts. A Connecting event with reason ReconnectAfterDrop sets _showOnce and waits
 * 3000 ms. It then rereads the live state from the connection manager and shows a balloon or
 * dialog only if the state is still Connecting. _showOnce blocks duplicate notices for later
 * Connecting events. The first non-Connecting event clears it and closes the dialog.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings.InternetKill;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Notifications.DesktopNotifications.KillSwitchOnNotification
{
    public class KillSwitchReconnectingNotificationViewModel : NotificationManager,
                                                               IHandle<VpnStateChanged>
    {
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IInternetKillClient _internetKillClient;
        private readonly IDialogManager _dialogManager;
        /// <summary>
        /// Set from the start of the delay until the attempt ends, so one reconnect attempt yields
        /// at most one notice.
        /// </summary>
        private bool _showOnce;

        public KillSwitchReconnectingNotificationViewModel(ITaskbarIcon taskbarIcon,
                                                           IEventAggregator eventAggregator,
                                                           IAnalyticsController analyticsController,
                                                           IVpnConnectionManager vpnConnectionManager,
                                                           IInternetKillClient internetKillClient,
                                                           IDialogManager dialogManager)
            : base(taskbarIcon, eventAggregator, analyticsController)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _internetKillClient = internetKillClient;
            _dialogManager = dialogManager;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Closing is tried only when a notice may be pending or shown; resetting the flag lets
            // the next drop notify again.
            if (message.State != VpnState.Connecting && _showOnce)
            {
                await _dialogManager.CloseWindow(Texts.KillSwitchReconnecting_DesktopNotification_Description);
                _showOnce = false;
            }

            if (!await IsInternetKillOn())
                return;

            // Ordinary connects and non-Connecting states never produce this notice.
            if (message.State != VpnState.Connecting || message.ConnectionReason != ConnectionReason.ReconnectAfterDrop)
                return;

            // Further Connecting events during the same attempt, including those that arrive while
            // the delay below is running, are ignored.
            if (_showOnce)
                return;

            // The flag is set before waiting so that events arriving in the next 3 seconds see it.
            // Example: Connecting at 0 s and Connected at 1 s clears the flag through the first
            // check. After the delay the state is no longer Connecting, so nothing is shown.
            _showOnce = true;
            await Task.Delay(3000);
            // The live state is read rather than the event, because the connection may have
            // finished or failed during the wait.
            if (_vpnConnectionManager.VpnState != VpnState.Connecting)
            {
                // Cleared so that a later drop can still show its own notice.
                _showOnce = false;
                return;
            }

            if (!AppSingleInstance.IsWindowActive)
            {
                await ShowCustomBalloon(5000);
            }
            else
            {
                await ShowKillSwitchReconnectingDialog();
            }
        }

        private async Task<bool> IsInternetKillOn()
        {
            try
            {
                return await _internetKillClient.IsInternetKillEnabledAsync();
            }
            catch (DomainException)
            {
                return false;
            }
        }

        private async Task ShowKillSwitchReconnectingDialog()
        {
            await _dialogManager.Show(DialogTemplate.DialogIconType.Info,
                                      Texts.KillSwitchReconnecting_DesktopNotification_Header,
                                      Texts.KillSwitchReconnecting_DesktopNotification_Description);
        }
    }
}
