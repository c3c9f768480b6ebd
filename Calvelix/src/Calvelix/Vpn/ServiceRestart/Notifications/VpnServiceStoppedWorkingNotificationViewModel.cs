/*
 * A critical action notification shown when the VPN service stopped working, whose action restarts
 * the service from the VPN screen. The restart action first awaits navigation to the VPN router.
 * It then sends the restart command without awaiting it, brings the application window forward and
 * closes the notification, so the user lands on the VPN screen while the restart runs. It also
 * closes itself when an availability message reports the service connected. It supplies no
 * shown-analytics model and no offer to turn the feature off.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Application.Initialization;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Application.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Vpn.ServiceRestart.Commands;

namespace Calvelix.Vpn.ServiceRestart.Notifications
{
    public class VpnServiceStoppedWorkingNotificationViewModel : CustomNotificationViewModel, IHandle<VpnServiceAvailabilityChanged>
    {
        private readonly IAppNavigator _appNavigator;
        private readonly IMediator _mediator;
        private readonly IAppService _appService;
        
        public VpnServiceStoppedWorkingNotificationViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IScheduler scheduler,
            INotificationSettingsProvider notificationSettingsProvider,
            INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
            IAppNavigator appNavigator,
            IMediator mediator,
            IAppService appService,
            NotificationDisplayOptions options)
            : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
        {
            _appNavigator = appNavigator;
            _mediator = mediator;
            _appService = appService;
        }

        public override NotificationType Type => NotificationType.Action;

        public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

        public override AnalyticsModel ShownAnalyticsModel => null;

        public override bool IsSuggestToTurnOffFeatureEnabled => false;

        public Func<Task> RestartService => async () =>
        {
            // Navigation is awaited first so the VPN screen is in place before the restart is
            // triggered and the window is raised.
            await _appNavigator.GoToRouter(RouterType.Vpn);
            // Forget discards the returned task, so the notification does not wait for the restart
            // to finish before it brings the app forward and closes.
            _mediator.Send(new RestartVpnServiceCommand()).Forget();
            _appService.BringAppToFront();
            await TryCloseAsync();
        };
        
        public Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (message.IsConnected)
            {
                // Any report without a connection returns a completed task and keeps the prompt
                // visible so the user can still restart.
                return TryCloseAsync();
            }

            return Task.CompletedTask;
        }
    }
}
