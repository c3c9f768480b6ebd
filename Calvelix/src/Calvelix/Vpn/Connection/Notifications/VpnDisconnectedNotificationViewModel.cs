/*
 * View model for the notification shown after the VPN disconnects. The constructor copies the
 * location from the supplied model so the view can bind to it. The fixed overrides make it a
 * critical feedback notification with no shown-analytics model and no suggestion to turn the
 * feature off.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Utilities.Scheduling;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.VPN.Connection.Models;

namespace Calvelix.VPN.Connection.Notifications;

public class VpnDisconnectedNotificationViewModel : CustomNotificationViewModel
{
    public VpnDisconnectedNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IScheduler scheduler, INotificationSettingsProvider notificationSettingsProvider, INotificationCategoryStatusUpdater notificationCategoryStatusUpdater, NotificationDisplayOptions notificationDisplayOptions, DisconnectedNotificationModel disconnectedNotificationModel)
        : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, notificationDisplayOptions)
    {
        // The location is read once, so later model instances don't affect a notification that is
        // already built.
        Location = disconnectedNotificationModel.Location;
    }

    public Domain.Locations.Location Location { get; }

    public override NotificationType Type => NotificationType.Feedback;

    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

    public override AnalyticsModel? ShownAnalyticsModel => null;

    public override bool IsSuggestToTurnOffFeatureEnabled => false;
}
