/*
 * Notification for a blocked webcam access request from the single app described by the injected
 * model. The user can add the app to the trusted list or keep blocking it, and closing without
 * choosing also sends ContinueBlocking for the app's path. The notification closes itself on a
 * WebcamAccessApproved message for the same path and on any WebcamAccessRequestCancelled message.
 * Analytics record when the view loads and which choice the user made.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Notifications.DesktopNotifications;
using Calvelix.Notifications.WebcamProtectionNotifications.Models;

namespace Calvelix.Notifications.WebcamProtectionNotifications.ViewModels
{
    public class WebcamAccessRequestedNotificationViewModel : NotificationManager,
        IHandle<WebcamAccessRequestCancelled>, IHandle<WebcamAccessApproved>
    {
        private readonly ITrustedAppClient _trustedAppClient;
        private readonly IWebcamProtectionAnalytics _webcamProtectionAnalytics;
        private readonly IWebcamProtectionClient _webcamProtectionClient;
        private readonly WebcamAccessRequestNotificationModel _notificationModel;

        public WebcamAccessRequestedNotificationViewModel(ITaskbarIcon taskbarIcon, IEventAggregator eventAggregator,
            IAnalyticsController analyticsController, IWebcamProtectionClient webcamProtectionClient,
            ITrustedAppClient trustedAppClient, IWebcamProtectionAnalytics webcamProtectionAnalytics,
            WebcamAccessRequestNotificationModel notificationModel) : base(taskbarIcon, eventAggregator,
            analyticsController)
        {
            _webcamProtectionClient = webcamProtectionClient;
            _trustedAppClient = trustedAppClient;
            _webcamProtectionAnalytics = webcamProtectionAnalytics;
            _notificationModel = notificationModel;
            // The header is built once, with the app name as the argument of the translated text.
            Header = GetTranslation("Antivirus_WebcamAccessBlockedNotification_Header", _notificationModel.AppName);
        }

        public ITranslation Header { get; }

        /// <summary>
        /// The choice is recorded before the call, and the notification closes only after
        /// AddTrustedApp completes.
        /// </summary>
        public async Task AddToTrustedList()
        {
            _webcamProtectionAnalytics.UserSelectedToAddToListFromNotification();
            await _trustedAppClient.AddTrustedApp(_notificationModel.AsTrustedAppContract());
            await TryCloseAsync();
        }

        /// <summary>
        /// Tells the webcam protection client to keep blocking this app's path, then closes.
        /// </summary>
        public async Task ContinueBlocking()
        {
            _webcamProtectionAnalytics.UserSelectedToContinueBlockingFromNotification();
            await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);

            await TryCloseAsync();
        }

        public async Task Show()
        {
            await ShowCustomBalloon();
        }
        
        /// <summary>
        /// Closing the notification counts as keeping the block, so the app is not left waiting for
        /// an answer.
        /// </summary>
        public async Task Close()
        {
            await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);

            await TryCloseAsync();
        }

        public async Task HandleAsync(WebcamAccessApproved message, CancellationToken cancellationToken)
        {
            // Paths are compared ignoring case; for example, C:\Apps\Cam.exe matches
            // c:\apps\cam.exe. Approvals for other apps leave this notification open.
            if (string.Equals(message.AppPath, _notificationModel.AppPath, StringComparison.InvariantCultureIgnoreCase))
            {
                await TryCloseAsync();
            }
        }
        
        /// <summary>
        /// The message's contents are not checked, so any cancellation closes this notification.
        /// </summary>
        public async Task HandleAsync(WebcamAccessRequestCancelled message, CancellationToken cancellationToken)
        {
            await TryCloseAsync();
        }

        /// <summary>
        /// Records that the user saw the blocked notice each time the view is loaded.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            _webcamProtectionAnalytics.UserWasNotifiedAppAccessToWebcamBlocked();
        }
    }
}
