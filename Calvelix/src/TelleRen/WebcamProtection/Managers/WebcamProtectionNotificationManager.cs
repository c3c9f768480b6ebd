/*
 * Turns webcam-protection events into user-facing prompts. An access request becomes a
 * notification model and one of two custom notifications, picked by whether the requesting app is
 * unknown. A failed protection state change shows a warning dialog only when the VPN driver is not
 * installed. That dialog's primary button publishes a message on the UI thread to open the
 * chat-with-us browser link. Failures for any other reason are dropped silently.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.TrustedApps.Models;
using TelleRen.WebcamProtection.Models;
using TelleRen.WebcamProtection.Notifications;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Dialogs;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace TelleRen.WebcamProtection.Managers
{
    public class WebcamProtectionNotificationManager :
        IHandle<WebcamAccessRequested>,
        IHandle<WebcamProtectionStateChangeFailed>
    {
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICustomNotificationNotifier _customNotificationNotifier;

        public WebcamProtectionNotificationManager(ILegacyDialogManager dialogManager,
            IEventAggregator eventAggregator,
            ICustomNotificationNotifier customNotificationNotifier)
        {
            _dialogManager = dialogManager;
            _eventAggregator = eventAggregator;
            _customNotificationNotifier = customNotificationNotifier;
        }

        public async Task HandleAsync(WebcamAccessRequested message, CancellationToken cancellationToken)
        {
            // The message supplies only the app name and path; the trusted-app id is fixed at 0
            // here.
            var notificationModel = new WebcamAccessRequestNotificationModel(new TrustedAppModel(
                0,
                message.AppName,
                message.AppPath));

            await ShowWebcamRequestedNotification(notificationModel, message.IsAppUnknown);
        }

        public async Task HandleAsync(WebcamProtectionStateChangeFailed message, CancellationToken cancellationToken)
        {
            // Every other failure reason returns without any UI.
            if (message.Reason != StateChangeFailReason.VpnDriverNotInstalled)
                return;
            
            // Only the title, description, primary button text, primary action and the last string
            // argument are set; every other optional argument is null.
            await _dialogManager.Show(
                DialogTemplate.DialogIconType.Warning,
                Texts.Antivirus_WebcamProtection_EnableFailedMessage,
                Texts.Antivirus_WebcamProtection_EnableFailedDescription,
                null,
                Texts.ContactSupport,
                null,
                null,
                primaryAction: async () =>
            {
                await ContactSupport();
            }, secondaryAction: null, null, null, "WebcamProtectionEnableFailed");
        }

        private async Task ContactSupport()
        {
            // Published through the event aggregator on the UI thread, so whichever handler opens
            // the browser runs there.
            await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs));
        }

        private Task ShowWebcamRequestedNotification(WebcamAccessRequestNotificationModel model, bool isAppUnknown)
        {
            // Unknown apps get the approve/continue-blocking notification; known apps get the
            // add-to-trusted-list variant.
            return isAppUnknown
                ? _customNotificationNotifier.Show<WebcamAccessRequestedByUnknownNotificationViewModel>(model)
                : _customNotificationNotifier.Show<WebcamAccessRequestedNotificationViewModel>(model);
        }
    }
}
