/*
 * Reports an analytics settings-change event when notifications for the antivirus
 * pause-ending-soon category are turned on or off. State changes for every other category are
 * ignored.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Analytics;

namespace TelleRen.Common.Managers;

public class FeaturePauseAnalyticsManager : IHandle<NotificationCategoryStateChanged>
{
    private readonly IAnalyticsController _analyticsController;

    public FeaturePauseAnalyticsManager(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public async Task HandleAsync(NotificationCategoryStateChanged message, CancellationToken cancellationToken)
    {
        if (message.CategoryType == NotificationCategoryType.AvPauseEndingSoon)
        {
            // The label records the new state under the "Antivirus" action: enabling gives
            // "notifications_on_pause_ending_soon" and disabling gives
            // "notifications_off_pause_ending_soon".
            await _analyticsController.TriggerSettingsChangeEvent(new EventData
            {
                Action = "Antivirus",
                Label = message.IsEnabled ? "notifications_on_pause_ending_soon" : "notifications_off_pause_ending_soon"
            });
        }
    }
}
