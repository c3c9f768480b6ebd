/*
 * A critical action notification shown after a service restart fails, offering a chat link. Its
 * action publishes a browser message for the chat link and then closes the notification. It also
 * closes itself once the service reports as available, so the failure notice doesn't outlive the
 * outage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Application;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.Restart.Notifications
{
    public class AntivirusServiceCouldNotRestartNotificationViewModel : CustomNotificationViewModel,
        IHandle<AntivirusServiceAvailabilityChanged>
    {
        private readonly IEventAggregator _eventAggregator;

        public AntivirusServiceCouldNotRestartNotificationViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IScheduler scheduler,
            INotificationSettingsProvider notificationSettingsProvider,
            INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
            NotificationDisplayOptions options
        )
            : base(
                eventAggregator,
                analyticsController,
                scheduler,
                notificationSettingsProvider,
                notificationCategoryStatusUpdater,
                options
            )
        {
            // This reference is kept for the help-center delegate, which publishes through it.
            _eventAggregator = eventAggregator;
        }

        public override NotificationType Type => NotificationType.Action;

        public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

        /// <summary>
        /// No analytics model is supplied for the shown event.
        /// </summary>
        public override AnalyticsModel ShownAnalyticsModel => null;

        public override bool IsSuggestToTurnOffFeatureEnabled => false;

        /// <summary>
        /// Each read of this property builds a new delegate for the view to invoke. The browser
        /// message is published before the close, so the chat link is requested even as the
        /// notification goes away.
        /// </summary>
        public Func<Task> GoToHelpCenter => async () =>
        {
            await _eventAggregator.PublishOnCurrentThreadAsync(
                new ShowBrowserMessage(LinkType.ChatWithUs)
            );

            await TryCloseAsync();
        };

        /// <summary>
        /// Only an available report closes it; another unavailable report leaves it open.
        /// </summary>
        public Task HandleAsync(
            AntivirusServiceAvailabilityChanged message, 
            CancellationToken cancellationToken
        )
            => message.IsAvailable ? TryCloseAsync() : Task.CompletedTask;
    }
}
