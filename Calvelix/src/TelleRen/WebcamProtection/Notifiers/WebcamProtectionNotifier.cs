/*
 * Turns webcam protection events into user-facing notices. An access request is matched to an
 * installed app by path, or to a UserApp built from the path, then wrapped in a notification
 * model. That model is shown through one of two notification view models, chosen by IsAppUnknown.
 * A failed state change shows a warning dialog only when webcam access was not granted, and the
 * dialog's primary button publishes a browser message for the support chat.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using System.IO;
using TelleRen.TrustedApps.Models;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Infrastructure.UserApps;
using Calvelix.Infrastructure.UserApps.Models;
using Calvelix.Notifications.WebcamProtectionNotifications.Models;
using Calvelix.Notifications.WebcamProtectionNotifications.ViewModels;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;
using Calvelix.Common.Browsing.Messages;
using LinkType = Calvelix.Common.Browsing.Messages.LinkType;

namespace TelleRen.WebcamProtection.Notifiers
{
    public class WebcamProtectionNotifier :
        IHandle<WebcamAccessRequested>,
        IHandle<WebcamProtectionStateChangeFailed>
    {
        private readonly IDialogManager _dialogManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUserAppsProvider _userAppsProvider;
        private readonly IViewModelProvider _viewModelProvider;

        public WebcamProtectionNotifier(
            IViewModelProvider viewModelProvider,
            IUserAppsProvider userAppsProvider,
            IDialogManager dialogManager,
            IEventAggregator eventAggregator)
        {
            _viewModelProvider = viewModelProvider;
            _userAppsProvider = userAppsProvider;
            _dialogManager = dialogManager;
            _eventAggregator = eventAggregator;
        }

        public async Task HandleAsync(WebcamAccessRequested message, CancellationToken cancellationToken)
        {
            // When no installed app matches the path, CreateAppFromPath builds one so the
            // notification still has a name.
            var app = await _userAppsProvider.GetAppByPath(message.AppPath) ?? CreateAppFromPath(message.AppPath);
            // The model gets 0 as its first argument and the request's own path, so only the name
            // comes from the looked-up app.
            var model = new WebcamAccessRequestNotificationModel(new TrustedAppModel(0, app.Name, message.AppPath));

            await ShowWebcamRequestedNotification(model, message.IsAppUnknown);
        }

        public async Task HandleAsync(WebcamProtectionStateChangeFailed message, CancellationToken cancellationToken)
        {
            // Any other failure reason is dropped without a notice.
            if (message.Reason != StateChangeFailReason.WebcamAccessNotGranted)
            {
                return;
            }

            await _dialogManager.Show(
                dialogIcon: DialogTemplate.DialogIconType.Warning,
                title: Texts.Antivirus_WebcamProtection_EnableFailedMessage,
                details: Texts.Antivirus_WebcamProtection_EnableFailedDescription,
                primaryButton: Texts.ContactSupport,
                primaryCallback: async () => await ContactSupport(),
                trackingName: "WebcamProtectionEnableFailed");
        }

        private async Task ContactSupport()
        {
            // Published on the UI thread with LinkType.ChatWithUs and three false arguments.
            await _eventAggregator.PublishOnUIThreadAsync(
                new ShowBrowserMessage(
                    LinkType.ChatWithUs,
                    false,
                    false,
                    false));
        }

        private static UserApp CreateAppFromPath(string path)
        {
            // Example: a path ending in \cam.exe gives the name cam.exe, and the full path fills
            // both remaining arguments.
            return new UserApp(Path.GetFileName(path), path, path);
        }

        private async Task ShowWebcamRequestedNotification(WebcamAccessRequestNotificationModel model, bool isAppUnknown)
        {
            // Both view models are built by the view model provider from the same model; only the
            // chosen type differs.
            if (isAppUnknown)
            {
                await _viewModelProvider.GetForView<WebcamAccessRequestedByUnknownNotificationViewModel>(model).Show();
            }
            else
            {
                await _viewModelProvider.GetForView<WebcamAccessRequestedNotificationViewModel>(model).Show();
            }
        }
    }
}
