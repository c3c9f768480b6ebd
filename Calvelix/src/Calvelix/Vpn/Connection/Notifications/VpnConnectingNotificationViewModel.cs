/*
 * View model for the notification shown while the VPN is connecting. It is a critical process-type
 * notification with no shown-analytics model. It handles VpnStateChanged messages so that it can
 * close itself once the connection attempt leaves the connecting phase.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities.Scheduling;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;

namespace Calvelix.VPN.Connection.Notifications;

public class VpnConnectingNotificationViewModel : CustomNotificationViewModel, IHandle<VpnStateChanged>
{
    public VpnConnectingNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IScheduler scheduler, INotificationSettingsProvider notificationSettingsProvider, INotificationCategoryStatusUpdater notificationCategoryStatusUpdater, NotificationDisplayOptions options) : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
    {
    }

    public override NotificationType Type => NotificationType.Process;

    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

    public override AnalyticsModel? ShownAnalyticsModel => null;

    public override bool IsSuggestToTurnOffFeatureEnabled => false;

    /// <summary>
    /// The notification stays open while the state is Connecting or any state for which
    /// IsDisconnecting() is true. For example, a Connected state makes it call TryCloseAsync, and a
    /// disconnecting state leaves it open.
    /// </summary>
    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State != Domain.VPN.VpnState.Connecting && !message.State.IsDisconnecting())
        {
            await TryCloseAsync();
        }
    }
}
