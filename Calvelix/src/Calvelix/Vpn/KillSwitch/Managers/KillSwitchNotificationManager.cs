/*
 * Warns the user that their internet access is cut when a VPN reconnect attempt ends in a
 * disconnect while the kill switch's internet kill is on. HandleAsync drives everything. It skips
 * Disconnecting, closes a stale kill-switch dialog for any state other than Disconnected, updates
 * the _isReconnecting flag, then asks the kill switch client whether internet kill is enabled. The
 * warning is an in-app dialog if the window is visible and a desktop notification otherwise. Both
 * offer a reconnect to the most recent location, and the dialog also offers to turn internet kill
 * off.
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
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Dialogs.KillSwitch;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.VPN.KillSwitch.Managers
{
    public class KillSwitchNotificationManager :
        IHandle<VpnStateChanged>
    {
        private readonly IKillSwitchClient _killSwitchClient;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly KillSwitchGenericDialogs _killSwitchDialogs;
        private readonly ICustomNotificationNotifier _notifier;
        private readonly IAppService _appService;
        /// <summary>
        /// Carries state between separate events: it is set while a reconnect is under way and read
        /// when a later Disconnected event arrives.
        /// </summary>
        private bool _isReconnecting;

        public KillSwitchNotificationManager(
            IAppService appService,
            ICustomNotificationNotifier notifier,
            IKillSwitchClient killSwitchClient,
            IVpnConnectionManager vpnConnectionManager,
            ILegacyDialogManager dialogManager,
            KillSwitchGenericDialogs killSwitchDialogs)
        {
            _appService = appService;
            _notifier = notifier;
            _killSwitchClient = killSwitchClient;
            _vpnConnectionManager = vpnConnectionManager;
            _dialogManager = dialogManager;
            _killSwitchDialogs = killSwitchDialogs;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Disconnecting is ignored entirely, so it neither closes the dialog nor changes the
            // reconnecting flag.
            if (message.State.IsDisconnecting())
            {
                return;
            }

            // Connecting, Connected or Reconnecting means the cut-off warning no longer applies,
            // so any open warning dialog is closed first.
            await CloseDialogIfVpnStateNotDisconnected(message.State);

            UpdateReconnectingState(message.State, message.ConnectionReason);

            // The flag is updated before this check, so a Disconnected that follows Reconnecting
            // still sees true here. Clearing it after notifying stops a second Disconnected from
            // repeating the warning until another reconnect starts.
            if (await ShouldNotifyKillSwitchInternetAccessCut(message.State))
            {
                await NotifyKillSwitchInternetAccessCut();
                _isReconnecting = false;
            }
        }

        private async Task CloseDialogIfVpnStateNotDisconnected(VpnState state)
        {
            if (state != VpnState.Disconnected)
            {
                // Passes the same text resource that ShowKillSwitchInternetAccessCutDialog uses as
                // its explanation, which ties this close call to that dialog.
                await _dialogManager.LegacyCloseWindow(Texts.KillSwitch_DesktopNotification_ExplanationText2);
            }
        }

        private async Task NotifyKillSwitchInternetAccessCut()
        {
            if (_appService.IsWindowVisible())
            {
                await ShowKillSwitchInternetAccessCutDialog();
            }
            else
            {
                await ShowKillSwitchInternetAccessCutNotification();
            }
        }

        private async Task DisableInternetKillAsync()
        {
            try
            {
                await _killSwitchClient.DisableInternetKillAsync();
            }
            catch (DomainException exception)
            {
                if (exception.DomainType != DomainExceptionTypes.IntegrationNotUp)
                {
                    await _killSwitchDialogs.ShowToggleProblem("TurnOffKillSwitch");
                }
            }
        }

        private async Task<bool> IsInternetKillEnabled()
        {
            return (await _killSwitchClient.IsInternetKillEnabledAsync()).ValueOrDefault;
        }

        private void UpdateReconnectingState(VpnState state, ConnectionReason reason)
        {
            // Example trace: Reconnecting sets true, Disconnected leaves it true and triggers the
            // warning, and HandleAsync then clears it. Another trace: Connecting with
            // ReconnectAfterDrop sets true, then Connected sets false, so nothing is shown. A
            // Connecting event for any other reason keeps the current value.
            _isReconnecting = state switch
            {
                VpnState.Reconnecting => true,
                VpnState.Connecting when reason == ConnectionReason.ReconnectAfterDrop => true,
                VpnState.Connected when _isReconnecting => false,
                _ => _isReconnecting
            };
        }

        private async Task<bool> ShouldNotifyKillSwitchInternetAccessCut(VpnState state)
        {
            // IsInternetKillEnabled is awaited before the cheaper checks, so the client is queried
            // on every handled state change, not only on Disconnected.
            return await IsInternetKillEnabled() &&
                   state == VpnState.Disconnected &&
                   _isReconnecting;
        }

        private async Task Reconnect()
        {
            // Passing ReconnectAfterDrop makes the resulting Connecting event set _isReconnecting
            // again. If this retry also ends in Disconnected, the warning is shown once more.
            await _vpnConnectionManager.Connect(_vpnConnectionManager.MostRecentLocation, ConnectionChangeIntent.ReconnectAfterUnexpectedDisconnect, ConnectionReason.ReconnectAfterDrop);
        }

        private async Task ShowKillSwitchInternetAccessCutNotification()
        {
            // Used when the window is hidden. The notification is Critical, and its single action
            // reconnects.
            await _notifier.Show(new NotificationModel
            {
                Type = NotificationType.Action,
                MainText = Texts.KillSwitch_Detected_Heading,
                Description = Texts.KillSwitch_Detected_Description,
                PrimaryAction =
                (
                    text: Texts.KillSwitch_Detected_PrimaryAction_Text,
                    action: async () => { await Reconnect(); }
                ),
                CategoryType = NotificationCategoryType.Critical
            });
        }

        private async Task ShowKillSwitchInternetAccessCutDialog()
        {
            // The primary button reconnects and the secondary button turns internet kill off
            // through DisableInternetKillAsync, which handles its own domain errors.
            await _dialogManager.Show(
                DialogTemplate.DialogIconType.Info,
                Texts.KillSwitch_DesktopNotification_MainText2,
                Texts.KillSwitch_DesktopNotification_ExplanationText2,
                primaryActionText: Texts.ReconnectToVpn_Button_Text,
                secondaryActionText: Texts.KillSwitch_Suppress_ButtonText,
                primaryAction: async () => { await Reconnect(); },
                secondaryAction: async () => { await DisableInternetKillAsync(); },
                analyticsName: "KillSwitchReconnectFailed");
        }
    }
}
