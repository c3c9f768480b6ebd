/*
 * Action notification shown when an unknown app asks for webcam access. It offers approval or
 * continued blocking, each keyed by the app path in the notification model. Each choice logs an
 * analytics event, then awaits the service call, then closes the notification. Dismissing through
 * the close button also keeps the app blocked. The notification closes itself when an approval for
 * the same path arrives from elsewhere, or on any request cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.WebcamProtection.Models;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.WebcamProtection.Notifications
{
    public class WebcamAccessRequestedByUnknownNotificationViewModel :
        CustomNotificationViewModel,
        IHandle<WebcamAccessRequestCancelled>,
        IHandle<WebcamAccessApproved>
    {
        private readonly IWebcamProtectionAnalytics _webcamProtectionAnalytics;
        private readonly IWebcamProtectionClient _webcamProtectionClient;
        private readonly WebcamAccessRequestNotificationModel _notificationModel;

        public WebcamAccessRequestedByUnknownNotificationViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IWebcamProtectionClient webcamProtectionClient,
            IWebcamProtectionAnalytics webcamProtectionAnalytics,
            IScheduler scheduler,
            INotificationSettingsProvider notificationSettingsProvider,
            INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
            NotificationDisplayOptions notificationDisplayOptions,
            WebcamAccessRequestNotificationModel notificationModel) :
            base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider,
                notificationCategoryStatusUpdater, notificationDisplayOptions)
        {
            _webcamProtectionClient = webcamProtectionClient;
            _webcamProtectionAnalytics = webcamProtectionAnalytics;
            _notificationModel = notificationModel;
        }

        /// <summary>
        /// Marked as a critical action notification, with no shown-analytics model and no offer to
        /// turn the feature off.
        /// </summary>
        public override NotificationType Type => NotificationType.Action;
        public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;
        public override AnalyticsModel? ShownAnalyticsModel => null;
        public override bool IsSuggestToTurnOffFeatureEnabled => false;

        /// <summary>
        /// Each read of this property returns a new delegate. If ApproveAccess throws,
        /// TryCloseAsync is never reached and the notification stays open.
        /// </summary>
        public Func<Task> ApproveAccessAction => async () =>
        {
            _webcamProtectionAnalytics.UserSelectedToAllowFromNotification();
            await _webcamProtectionClient.ApproveAccess(_notificationModel.AppPath);
            await TryCloseAsync();
        };

        public Func<Task> ContinueBlockingAction => async () =>
        {
            _webcamProtectionAnalytics.UserSelectedToDenyFromNotification();
            await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);
            await TryCloseAsync();
        };

        /// <summary>
        /// Closing counts as a deny: the app stays blocked, and the notification is dismissed
        /// through TryDismiss instead of TryCloseAsync.
        /// </summary>
        public override Func<Task> CloseAction => async () =>
        {
            _webcamProtectionAnalytics.UserSelectedToCloseNotification();
            await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);
            await TryDismiss();
        };

        public async Task HandleAsync(WebcamAccessApproved message, CancellationToken cancellationToken)
        {
            // Paths are compared without regard to case, so an approval for C:\Apps\Cam.exe also
            // closes a notification for c:\apps\CAM.EXE.
            if (string.Equals(message.AppPath, _notificationModel.AppPath, StringComparison.OrdinalIgnoreCase))
                await TryCloseAsync();
        }

        /// <summary>
        /// The message's contents are not inspected, so any cancellation closes this notification.
        /// </summary>
        public async Task HandleAsync(WebcamAccessRequestCancelled message, CancellationToken cancellationToken)
        {
            await TryCloseAsync();
        }

        protected override void OnViewLoaded(object view)
        {
            // Logged when the view loads rather than at construction, so the event tracks the
            // notification actually being shown.
            _webcamProtectionAnalytics.UserWasNotifiedAppAccessToWebcamBlocked();
        }
    }
}
