/*
 * Announces that the VPN came back after a drop while the kill switch is on. On each VPN state
 * change, HandleAsync first closes a leftover reconnected dialog when the state is not Connected.
 * It acts only when the kill switch is enabled and the event is Connected with reason
 * ReconnectAfterDrop. It then shows a short balloon if the main window is inactive, or a success
 * dialog with a single acknowledge button if it is active. No state is kept between events.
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
    public class KillSwitchReconnectedNotificationViewModel : NotificationManager,
                                                              IHandle<VpnStateChanged>
    {
        private readonly IInternetKillClient _internetKillClient;
        private readonly IDialogManager _dialogManager;

        public KillSwitchReconnectedNotificationViewModel(ITaskbarIcon taskbarIcon,
                                                          IEventAggregator eventAggregator,
                                                          IAnalyticsController analyticsController,
                                                          IInternetKillClient internetKillClient,
                                                          IDialogManager dialogManager)
            : base(taskbarIcon, eventAggregator, analyticsController)
        {
            _internetKillClient = internetKillClient;
            _dialogManager = dialogManager;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Any state other than Connected removes a still-open reconnected dialog, found by its
            // description text, because it no longer holds true.
            if (message.State != VpnState.Connected)
            {
                await _dialogManager.CloseWindow(Texts.KillSwitchReconnected_DesktopNotification_Description);
            }

            if (!await IsInternetKillOn())
                return;

            // Connected events from ordinary connects are ignored, so only recovery from a drop is
            // announced.
            if (message.State != VpnState.Connected || message.ConnectionReason != ConnectionReason.ReconnectAfterDrop)
                return;

            if (!AppSingleInstance.IsWindowActive)
            {
                // The value is in milliseconds, as the other notifications pass TotalMilliseconds
                // here, so the balloon is requested for 5 seconds.
                await ShowCustomBalloon(5000);
            }
            else
            {
                await ShowKillSwitchReconnectedDialog();
            }
        }

        /// <summary>
        /// A DomainException while reading the kill-switch setting counts as disabled, so no notice
        /// is shown.
        /// </summary>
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

        private async Task ShowKillSwitchReconnectedDialog()
        {
            await _dialogManager.Show(DialogTemplate.DialogIconType.Success,
                                      Texts.KillSwitchReconnected_DesktopNotification_Header,
                                      Texts.KillSwitchReconnected_DesktopNotification_Description,
                                      button1Text: Texts.OkScreen_ButtonText_GotIt);
        }
    }
}
