/*
 * Tells the user when the VPN background service stops or cannot be restarted, choosing the UI by
 * login state. When availability is lost, a logged-in user gets a critical product notification,
 * and regaining availability closes the restart dialog. A restart failure shows either a
 * notification or, for a logged-out user, a warning dialog with a contact-support action. The
 * constructor also builds a reactive subscription that shows the login-screen restart dialog at
 * most once per instance, and Dispose releases it.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Anonymous.Authentication.Messages;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Authentication;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Utilities;
using Calvelix.Utilities.Reactive;
using Calvelix.Vpn.ServiceRestart.Events;
using Calvelix.Vpn.ServiceRestart.Notifications;
using Calvelix.Vpn.ServiceRestart.Notifiers;

namespace Calvelix.Vpn.ServiceRestart.Managers
{
    public class VpnServiceStatusNotificationManager :
        IHandle<VpnServiceAvailabilityChanged>,
        IHandle<VpnServiceRestartFailed>,
        IDisposable
    {
        private readonly IUserManager _userManager;
        private readonly IServiceRestartNotifier _serviceRestartNotifier;
        private readonly IUserNotifier _notifier;
        private readonly IEventAggregator _eventAggregator;
        private readonly IVpnHubConnector _vpnHubConnector;
        private readonly IDisposable _firstDialogSubscription;

        public VpnServiceStatusNotificationManager(
            IUserManager userManager,
            IServiceRestartNotifier serviceRestartNotifier,
            IUserNotifier notifier,
            IEventAggregator eventAggregator,
            IVpnHubConnector vpnHubConnector)
        {
            _userManager = userManager;
            _serviceRestartNotifier = serviceRestartNotifier;
            _notifier = notifier;
            _eventAggregator = eventAggregator;
            _vpnHubConnector = vpnHubConnector;
            _firstDialogSubscription = CreateSubscription(eventAggregator);
        }

        // Dispose must be executed. Otherwise there is a memory leak, because _firstDialogSubscription won't be disposed.
        public void Dispose()
        {
            _firstDialogSubscription.Dispose();
        }

        public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (message.IsConnected)
            {
                // The restart dialog is closed whether or not the user is logged in. This covers
                // the dialog opened through the same notifier by
                // ShowVpnServiceStoppedForLoginDialog.
                await HideVpnServiceStoppedDialog();
                return;
            }

            // Logged-out users get nothing from this handler. For them, the subscription built in
            // CreateSubscription reacts to the same message by showing the login restart dialog
            // instead.
            if (!_userManager.IsUserLoggedIn())
            {
                return;
            }

            await ShowVpnServiceStoppedNotification();
        }

        public async Task HandleAsync(VpnServiceRestartFailed message, CancellationToken cancellationToken)
        {
            if (_userManager.IsUserLoggedIn())
            {
                await _notifier.ShowProductNotification<VpnServiceCouldNotRestartNotificationViewModel>(ProductType.Vpn, NotificationCategoryType.Critical);
            }
            else
            {
                // A logged-out user has no product notification area, so a modal warning is shown
                // instead. Its secondary action starts ChatWithUs and discards the task through
                // Forget.
                await _notifier.ShowDialog(
                    new()
                    {
                        Type = DialogIconType.Warning,
                        MainText = Texts.BackgroundProcessFailScreen_ErrorText_WhenStartButtonFailedToo_Header,
                        Description = Texts.BackgroundProcessFailScreen_ErrorText_WhenStartButtonFailedToo_Explanation,
                        SecondaryAction = (Texts.ErrorScreen_ButtonText_ContactSupport, () => ChatWithUs().Forget()),
                        Analytics = new() { Label = "RestartServicesFailed" }
                    });
            }
        }

        private async Task HideVpnServiceStoppedDialog()
        {
            await _serviceRestartNotifier.CloseServiceRestartDialog();
        }

        private async Task ShowVpnServiceStoppedNotification()
        {
            await _notifier.ShowProductNotification<VpnServiceStoppedWorkingNotificationViewModel>(ProductType.Vpn, NotificationCategoryType.Critical);
        }

        private IDisposable CreateSubscription(IEventAggregator eventAggregator)
        {
            // Only availability losses that happen while logged out pass here. Losses while logged
            // in are handled by HandleAsync instead.
            var vpnServiceStopped = eventAggregator.Observe<VpnServiceAvailabilityChanged>()
                .Where(m => !m.IsConnected)
                .Where(s => !_userManager.IsUserLoggedIn())
                .Select(_ => Unit.Default);

            // A login screen request is also a trigger, so a service that was already down before
            // any availability message arrived is still caught when the login screen is shown.
            var showLogin = eventAggregator.Observe<ShowLoginMessage>()
                .Select(_ => Unit.Default);

            // The connector state is rechecked when each trigger arrives. A trigger that comes
            // while the connector is not disconnected is dropped and does not use up the single
            // Take(1) slot. After the first trigger that passes, the sequence completes and this
            // instance never shows the dialog again.
            return showLogin
                .Merge(vpnServiceStopped)
                .Where((Unit _) => _vpnHubConnector.IsDisconnected())
                // Limit this lamda to run only once
                .Take(1)
                .SubscribeSafeAsync(_ => ShowVpnServiceStoppedForLoginDialog());
        }

        private async Task ShowVpnServiceStoppedForLoginDialog()
        {
            await _serviceRestartNotifier.ShowServiceRestartDialog(
                Texts.Login_RestartBackgroundService_MainText,
                Texts.Login_RestartBackgroundService_Description);
        }

        private async Task ChatWithUs()
        {
            // Asks the browser handler, through the aggregator, to open the chat-with-us link.
            await _eventAggregator.PublishOnCurrentThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs));
        }
    }
}
