/*
 * Turns changes to the onboarding notification category's enabled state into a settings-change
 * analytics event, and ignores messages about every other category.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Analytics;
using AnalyticsEventData = Calvelix.Domain.Analytics.EventData;

namespace Calvelix.Common.Notifications.CustomNotifications.Managers
{
    public class GeneralNotificationSettingsAnalyticsManager : IHandle<NotificationCategoryStateChanged>
    {
        private readonly IAnalyticsController _analyticsController;

        public GeneralNotificationSettingsAnalyticsManager(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        public async Task HandleAsync(NotificationCategoryStateChanged message, CancellationToken cancellationToken)
        {
            // Only the onboarding category is reported; any other category finishes with an
            // already-completed task and sends nothing.
            if (message.CategoryType != NotificationCategoryType.Onboarding)
            {
                await Task.CompletedTask;
                return;
            }

            // The action is always "general" and the label carries the new state: IsEnabled true
            // gives the "notifications_on_…" label, false gives the "notifications_off_…" label.
            await _analyticsController.TriggerSettingsChangeEvent(new AnalyticsEventData
            {
                Action = "general",
                Label = message.IsEnabled ? "notifications_on_help_with_setting_up" : "notifications_off_help_with_setting_up"
            });
        }
    }
}
