/*
 * View model for the notification shown once the VPN is connected. The constructor copies the
 * location from the supplied model and picks one of two title translation keys from its reconnect
 * flag. The fixed overrides mark it as a critical feedback notification with no shown-analytics
 * model and no suggestion to turn the feature off. Everything else is left to the base
 * notification view model.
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
using Calvelix.Application.Languages;

namespace Calvelix.VPN.Connection.Notifications;

public class VpnConnectedNotificationViewModel : CustomNotificationViewModel
{
    public VpnConnectedNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IScheduler scheduler, INotificationSettingsProvider notificationSettingsProvider, INotificationCategoryStatusUpdater notificationCategoryStatusUpdater, NotificationDisplayOptions options, ConnectedNotificationModel connectedNotificationModel)
        : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
    {
        Location = connectedNotificationModel.Location;
        // The key is chosen once at construction. IsAfterReconnecting true gives
        // "Vpn_Connection_ReconnectedToNotificationTitle", and false gives
        // "Vpn_Connection_ConnectedToNotificationTitle".
        TitleTranslation = GetTranslation(connectedNotificationModel.IsAfterReconnecting ? "Vpn_Connection_ReconnectedToNotificationTitle" : "Vpn_Connection_ConnectedToNotificationTitle");
    }

    public Domain.Locations.Location Location { get; }

    public ITranslation TitleTranslation { get; }

    public override NotificationType Type => NotificationType.Feedback;

    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

    /// <summary>
    /// A null model here means no analytics model is supplied for the shown event.
    /// </summary>
    public override AnalyticsModel? ShownAnalyticsModel => null;

    public override bool IsSuggestToTurnOffFeatureEnabled => false;
}
