/*
 * Backs the notification shown when a website is blocked. The blocked address is shown as the
 * description. The constructor wraps the caller's callback so that TertiaryAction first closes
 * this notification and then runs the callback. In the manager, that callback opens the follow-up
 * exclusion prompt for the same address.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.NetProtection.Notifications;

public class WebsiteBlockedViewModel: CustomNotificationViewModel
{
    public WebsiteBlockedViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IScheduler scheduler,
        INotificationSettingsProvider notificationSettingsProvider, INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        NotificationDisplayOptions notificationDisplayOptions, string url, Func<Task> tertiaryAction)
        : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, notificationDisplayOptions)
    {
        // The url argument is exposed unchanged as the description text.
        Description = url;
        TertiaryAction = async () =>
        {
            // Closing is awaited first, so the callback runs only once this notification has
            // closed. An exception from the callback therefore cannot leave it open.
            await TryCloseAsync();
            await tertiaryAction();
        };
    }

    public override NotificationType Type => NotificationType.Action;
    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;
    public override AnalyticsModel ShownAnalyticsModel => null;
    public override bool IsSuggestToTurnOffFeatureEnabled => false;
    public string Description { get; }
    public Func<Task> TertiaryAction { get; }
}
