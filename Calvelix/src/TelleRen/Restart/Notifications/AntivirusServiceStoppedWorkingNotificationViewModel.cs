/*
 * A critical action notification shown when the antivirus service stops being available, offering
 * a restart. Its action navigates to the antivirus main route, sends the restart command without
 * awaiting it, brings the app forward and closes the notification. Progress and outcome then
 * arrive through the messages the restart handler publishes. The notification also closes itself
 * when the service reports as available.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Domain.Analytics;
using Calvelix.Application.Initialization;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using TelleRen.Restart.Commands;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Application;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.Restart.Notifications
{
    public class AntivirusServiceStoppedWorkingNotificationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduler scheduler,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        IAppNavigator appNavigator,
        IMediator mediator,
        IAppService appService,
        NotificationDisplayOptions options
    )
        : CustomNotificationViewModel(
            eventAggregator,
            analyticsController,
            scheduler,
            notificationSettingsProvider,
            notificationCategoryStatusUpdater,
            options
        ),
            IHandle<AntivirusServiceAvailabilityChanged>
    {
        public override NotificationType Type => NotificationType.Action;

        public override NotificationCategoryType CategoryType =>
            NotificationCategoryType.Critical;

        public override AnalyticsModel ShownAnalyticsModel => null;

        public override bool IsSuggestToTurnOffFeatureEnabled => false;

        public Func<Task> RestartService => async () =>
        {
            // Navigation is awaited before the command is sent, so it completes before any restart
            // message is published.
            await appNavigator.GoToRouter(RouterType.AntivirusMain);

            // This is fire-and-forget, so the notification closes while the restart continues. The
            // result is not read here, and a failure reaches the user only through the published
            // failure message.
            mediator.Send(new RestartAntivirusServiceCommand()).Forget();
            
            appService.BringAppToFront();
            await TryCloseAsync();
        };

        /// <summary>
        /// Only an available report closes it, so repeated outage reports leave it open.
        /// </summary>
        public Task HandleAsync(
            AntivirusServiceAvailabilityChanged message, 
            CancellationToken cancellationToken
        )
            => message.IsAvailable ? TryCloseAsync() : Task.CompletedTask;
    }
}
