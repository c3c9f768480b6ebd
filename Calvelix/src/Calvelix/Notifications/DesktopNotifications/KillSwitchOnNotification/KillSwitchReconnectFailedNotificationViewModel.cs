/*
 * Reacts to VPN state changes to tell the user when an automatic reconnect after a drop ended in a
 * disconnect while the kill switch is enabled. HandleAsync follows one reconnect attempt through
 * _isReconnecting. A Connecting event with reason ReconnectAfterDrop sets the flag, and a
 * Connected event or a shown notice clears it. When a Disconnected event arrives with the flag
 * still set and the kill switch reported on, it shows a balloon if the main window is not active,
 * otherwise an in-app dialog. The dialog's buttons call the public Reconnect and
 * DisableInternetKillAsync methods.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Dialogs.KillSwitch;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings.InternetKill;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Notifications.DesktopNotifications.KillSwitchOnNotification
{
    public class KillSwitchReconnectFailedNotificationViewModel : NotificationManager,
                                                                  IHandle<VpnStateChanged>
    {
        private readonly IDialogManager _dialogManager;
        private readonly IInternetKillClient _internetKillClient;
        private readonly KillSwitchGenericDialogs _killSwitchDialogs;
        private readonly IVpnConnectionManager _vpnConnectionManager;

        /// <summary>
        /// True between a ReconnectAfterDrop Connecting event and the next Connected event or shown
        /// notice; only this flag lets a Disconnected event count as a failed reconnect.
        /// </summary>
        private bool _isReconnecting;

        public KillSwitchReconnectFailedNotificationViewModel(IEventAggregator eventAggregator,
                                                              IAnalyticsController analyticsController,
                                                              ITaskbarIcon taskbarIcon,
                                                              IVpnConnectionManager vpnConnectionManager,
                                                              IInternetKillClient internetKillClient,
                                                              IDialogManager dialogManager,
                                                              KillSwitchGenericDialogs killSwitchDialogs)
            : base(taskbarIcon, eventAggregator, analyticsController)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _internetKillClient = internetKillClient;
            _dialogManager = dialogManager;
            _killSwitchDialogs = killSwitchDialogs;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Any state other than Disconnected closes an open failure dialog, identified by the
            // same explanation text the dialog is shown with, so the message does not linger once
            // the VPN moves on.
            if (message.State != VpnState.Disconnected)
            {
                await _dialogManager.CloseWindow(Texts.KillSwitch_DesktopNotification_ExplanationText2);
            }

            switch (message.State)
            {
                case VpnState.Connected:
                    // A successful reconnect ends the attempt, so a later unrelated disconnect is
                    // not reported as a failed reconnect.
                    if (_isReconnecting)
                        _isReconnecting = false;
                    break;

                // Only a Connecting event caused by a dropped connection starts tracking; a
                // user-started connect leaves the flag as it was.
                case VpnState.Connecting when message.ConnectionReason == ConnectionReason.ReconnectAfterDrop:
                    _isReconnecting = true;
                    break;
            }

            // The flag is updated before this check, so it stays current even while the kill
            // switch is off; an unreadable kill-switch setting counts as off.
            if (!await IsInternetKillOn())
                return;

            // Example: Connecting with ReconnectAfterDrop sets the flag, then Disconnected passes
            // here and a notice is shown; Connecting with another reason followed by Disconnected
            // returns here because the flag is false.
            if (message.State != VpnState.Disconnected || !_isReconnecting)
                return;


            // The balloon is used when the app window is not active, and the in-app dialog when it
            // is, so the user sees the notice in whichever place they are looking.
            if (!AppSingleInstance.IsWindowActive)
            {
                await ShowCustomBalloon();
            }
            else
            {
                await ShowKillSwitchReconnectFailedDialog();
            }

            // Clearing after the notice reports each attempt once; another ReconnectAfterDrop
            // Connecting event is needed before a further disconnect is reported.
            _isReconnecting = false;
        }

        /// <summary>
        /// Closes this notification first, then connects again to the most recent location the
        /// connection manager kept.
        /// </summary>
        public async Task Reconnect()
        {
            await TryCloseAsync();
            await _vpnConnectionManager.Connect(_vpnConnectionManager.MostRecentLocation);
        }

        /// <summary>
        /// Closes the notification before turning the kill switch off. A DomainException of type
        /// Timeout is dropped silently, and any other DomainException shows the toggle-problem
        /// dialog for "TurnOffKillSwitch". Other exception types are not caught here.
        /// </summary>
        public async Task DisableInternetKillAsync()
        {
            try
            {
                await TryCloseAsync();
                await _internetKillClient.DisableInternetKillAsync();
            }
            catch (DomainException exception)
            {
                if (exception.DomainType != DomainExceptionTypes.Timeout)
                    await _killSwitchDialogs.ShowToggleProblem("TurnOffKillSwitch");
            }
        }

        /// <summary>
        /// Any DomainException while reading the setting is treated as disabled, which suppresses
        /// the notice rather than failing the handler.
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

        /// <summary>
        /// The first button reconnects and the second turns the kill switch off; the explanation
        /// text passed here is also the key HandleAsync uses to close this dialog.
        /// </summary>
        private async Task ShowKillSwitchReconnectFailedDialog()
        {
            await _dialogManager.Show(DialogTemplate.DialogIconType.Info,
                                      Texts.KillSwitch_DesktopNotification_MainText2,
                                      Texts.KillSwitch_DesktopNotification_ExplanationText2,
                                      button1Text: Texts.ReconnectToVpn_Button_Text,
                                      button1Action: async () => { await Reconnect(); },
                                      button2Text: Texts.KillSwitch_Suppress_ButtonText,
                                      button2Action: async () => { await DisableInternetKillAsync(); },
                                      trackingEventName: "KillSwitchReconnectFailed");
        }
    }
}
