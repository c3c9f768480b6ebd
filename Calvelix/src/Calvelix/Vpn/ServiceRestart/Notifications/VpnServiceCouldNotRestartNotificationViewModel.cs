/*
 * A critical action notification shown when the VPN service could not be restarted. It offers a
 * path to the help chat and dismisses itself once the service is reachable again. The overrides
 * set how the shared notification base treats it: action type, critical category, no
 * shown-analytics model, and no offer to turn the feature off. The help action publishes a browser
 * request for the chat link and then closes the notification. An availability message reporting a
 * connection closes it without any user input.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Application.Events;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.Vpn.ServiceRestart.Notifications
{
    public class VpnServiceCouldNotRestartNotificationViewModel : CustomNotificationViewModel, IHandle<VpnServiceAvailabilityChanged>
    {
        /// <summary>
        /// Kept here as well as passed to the base class, because the help action publishes its
        /// browser message through it directly.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        
        public VpnServiceCouldNotRestartNotificationViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IScheduler scheduler,
            INotificationSettingsProvider notificationSettingsProvider,
            INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
            NotificationDisplayOptions options)
            : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
        {
            _eventAggregator = eventAggregator;
        }

        public override NotificationType Type => NotificationType.Action;

        public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

        public override AnalyticsModel ShownAnalyticsModel => null;

        public override bool IsSuggestToTurnOffFeatureEnabled => false;

        public Func<Task> GoToHelpCenter => async () =>
        {
            // The publish is awaited before the close, so the browser request reaches subscribers
            // on this thread before the notification goes away.
            await _eventAggregator.PublishOnCurrentThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs));
            await TryCloseAsync();
        };

        public Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (message.IsConnected)
            {
                // Only a connected report closes it; a disconnected report leaves the notification
                // open because the service is still unavailable.
                return TryCloseAsync();
            }

            return Task.CompletedTask;
        }
    }
}
