/*
 * Action notification shown when a known app asks for webcam access. Its header is a translation
 * built from the app name. The user can add the app to the trusted list through the trusted-app
 * client, or keep it blocked through the webcam client. Both actions log analytics first, then
 * await the service call, then close the notification. The close button also keeps the app blocked
 * and dismisses without any analytics event. An approval for the same path, or any request
 * cancellation, closes the notification.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.WebcamProtection.Models;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;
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
    public class WebcamAccessRequestedNotificationViewModel :
        CustomNotificationViewModel,
        IHandle<WebcamAccessRequestCancelled>,
        IHandle<WebcamAccessApproved>
    {
        private readonly ITrustedAppClient _trustedAppClient;
        private readonly IWebcamProtectionAnalytics _webcamProtectionAnalytics;
        private readonly IWebcamProtectionClient _webcamProtectionClient;
        private readonly WebcamAccessRequestNotificationModel _notificationModel;

        public WebcamAccessRequestedNotificationViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IWebcamProtectionClient webcamProtectionClient,
            ITrustedAppClient trustedAppClient,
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
            _trustedAppClient = trustedAppClient;
            _webcamProtectionAnalytics = webcamProtectionAnalytics;
            _notificationModel = notificationModel;
            // The translation key takes the app name as its argument and is resolved once in the
            // constructor, so Header is fixed for this instance.
            Header = GetTranslation("Antivirus_WebcamAccessBlockedNotification_Header", _notificationModel.AppName);
        }

        /// <summary>
        /// Marked as a critical action notification, with no shown-analytics model and no offer to
        /// turn the feature off.
        /// </summary>
        public override NotificationType Type => NotificationType.Action;
        public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;
        public override AnalyticsModel? ShownAnalyticsModel => null;
        public override bool IsSuggestToTurnOffFeatureEnabled => false;
        public ITranslation Header { get; }

        /// <summary>
        /// Sends the full contract, including id and icon path, to the trusted-app client. If
        /// AddTrustedApp throws, the notification stays open.
        /// </summary>
        public Func<Task> AddToTrustedListAction => async () =>
        {
            _webcamProtectionAnalytics.UserSelectedToAddToListFromNotification();
            await _trustedAppClient.AddTrustedApp(_notificationModel.AsTrustedAppContract());
            await TryCloseAsync();
        };

        /// <summary>
        /// Blocks by path only. The notification closes only after the service call completes.
        /// </summary>
        public Func<Task> ContinueBlockingAction => async () =>
        {
            _webcamProtectionAnalytics.UserSelectedToContinueBlockingFromNotification();
            await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);
            await TryCloseAsync();
        };

        /// <summary>
        /// Unlike the two buttons, closing logs no analytics event. It keeps the app blocked, then
        /// dismisses through TryDismiss.
        /// </summary>
        public override Func<Task> CloseAction => async () =>
        {
            await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);
            await TryDismiss();
        };

        public async Task HandleAsync(WebcamAccessApproved message, CancellationToken cancellationToken)
        {
            // Paths are compared without regard to case, so an approval for C:\Apps\Cam.exe also
            // matches c:\apps\CAM.EXE.
            if (string.Equals(message.AppPath, _notificationModel.AppPath, StringComparison.OrdinalIgnoreCase))
                await TryCloseAsync();
        }

        public async Task HandleAsync(WebcamAccessRequestCancelled message, CancellationToken cancellationToken)
        {
            // Closes on any cancellation message, whatever app it names.
            await TryCloseAsync();
        }

        protected override void OnViewLoaded(object view)
        {
            // Uses the same analytics event as the unknown-app notification, raised once the view
            // has loaded.
            _webcamProtectionAnalytics.UserWasNotifiedAppAccessToWebcamBlocked();
        }
    }

}
