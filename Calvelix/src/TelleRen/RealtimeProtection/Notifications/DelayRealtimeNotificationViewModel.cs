using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.RealtimeProtection.Notifications;

/// <summary>
/// Lets the user extend a real-time protection pause from a notification; it closes itself
/// whenever protection state changes.
/// </summary>
public class DelayRealtimeNotificationViewModel : CustomNotificationViewModel, IHandle<RealtimeProtectionChanged>
{
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;

    /// <summary>
    /// Process type under the pause-ending-soon category, the same category as the notice that
    /// opens this one.
    /// </summary>
    public override NotificationType Type => NotificationType.Process;
    public override NotificationCategoryType CategoryType => NotificationCategoryType.AvPauseEndingSoon;
    /// <summary>
    /// With a null model, no analytics are sent when this is shown, and it offers no switch to turn
    /// the category off.
    /// </summary>
    public override AnalyticsModel ShownAnalyticsModel => null;
    public override bool IsSuggestToTurnOffFeatureEnabled => false;

    public DelayRealtimeNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IScheduler scheduler, NotificationDisplayOptions options, IRealtimeProtectionClient realtimeProtectionClient, INotificationSettingsProvider notificationSettingsProvider, INotificationCategoryStatusUpdater notificationCategoryStatusUpdater)
        : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
    {
        _realtimeProtectionClient = realtimeProtectionClient;
    }

    public async Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        // Any protection change closes it, including one caused by its own pause.
        await TryCloseAsync();
    }

    public async Task DelayRealtimeProtection(PauseOptions pauseOptions)
    {
        // The pause runs first, so if Pause throws the notification stays open and the user can
        // pick again.
        await _realtimeProtectionClient.Pause(pauseOptions.ToTime());
        await TryCloseAsync();
    }
}
