/*
 * Backs a notification that offers to pause web protection for a chosen period. DelayWebProtection
 * asks the net protection client to pause and then closes the notification. Because the class
 * handles NetProtectionChanged, any such message delivered to it also closes it, whatever the new
 * state is.
 */
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.NetProtection.Notifications;

public class DelayWebProtectionNotificationViewModel : CustomNotificationViewModel, IHandle<NetProtectionChanged>
{
    private readonly INetProtectionClient _netProtectionClient;

    public override NotificationType Type => NotificationType.Process;
    public override NotificationCategoryType CategoryType => NotificationCategoryType.AvPauseEndingSoon;
    public override AnalyticsModel ShownAnalyticsModel => null;
    public override bool IsSuggestToTurnOffFeatureEnabled => false;

    public DelayWebProtectionNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IScheduler scheduler, NotificationDisplayOptions options, INetProtectionClient netProtectionClient, INotificationSettingsProvider notificationSettingsProvider, INotificationCategoryStatusUpdater notificationCategoryStatusUpdater)
        : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, options)
    {
        _netProtectionClient = netProtectionClient;
    }

    /// <summary>
    /// The message content is ignored; any protection change closes the notification.
    /// </summary>
    public async Task HandleAsync(NetProtectionChanged message, CancellationToken cancellationToken)
    {
        await TryCloseAsync();
    }

    /// <summary>
    /// The chosen pause options are converted to a duration before the client is called.
    /// </summary>
    public async Task DelayWebProtection(PauseOptions pauseOptions)
    {
        await _netProtectionClient.Pause(pauseOptions.ToTime());
        // Closing is awaited after the pause request. If the pause call throws, this line is not
        // reached and the notification stays open.
        await TryCloseAsync();
    }
}
