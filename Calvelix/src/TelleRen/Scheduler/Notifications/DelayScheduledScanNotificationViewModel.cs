/*
 * A notification bound to one scheduled scan, identified by the scanId passed in, that lets the
 * user postpone that scan. It handles two event-aggregator messages and closes itself when one
 * reports that this scan's file scan has started or that its schedule was disabled. Messages
 * carrying any other id leave it open. Choosing a delay closes the notification first and then
 * asks the scheduled scan client to move the scan.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.Scheduler.Notifications;

public class DelayScheduledScanNotificationViewModel : CustomNotificationViewModel,
    IHandle<ScanScheduleUpdated>,
    IHandle<FileScanStarted>
{
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly int _scanId;

    public DelayScheduledScanNotificationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScheduler scheduler,
        INotificationSettingsProvider notificationSettingsProvider,
        INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
        NotificationDisplayOptions options,
        IScheduledScanClient scheduledScanClient,
        int scanId) : base(
        eventAggregator,
        analyticsController,
        scheduler,
        notificationSettingsProvider,
        notificationCategoryStatusUpdater,
        options)
    {
        _scanId = scanId;
        _scheduledScanClient = scheduledScanClient;
    }

    public override NotificationType Type => NotificationType.Process;

    public override NotificationCategoryType CategoryType => NotificationCategoryType.AvFullScanStartingSoon;

    /// <summary>
    /// No analytics model is supplied for the shown event, and the suggestion to turn the feature
    /// off is disabled for this notification.
    /// </summary>
    public override AnalyticsModel ShownAnalyticsModel => null;

    public override bool IsSuggestToTurnOffFeatureEnabled => false;

    public async Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
    {
        // Matches the message's ScheduleId against this notification's scan id, so a scan started
        // by another schedule does not close it.
        if (message.ScheduleId == _scanId)
            await TryCloseAsync();
    }

    public async Task HandleAsync(ScanScheduleUpdated message, CancellationToken cancellationToken)
    {
        // Only an update that leaves this schedule disabled closes the notification; an update
        // that keeps it enabled is ignored.
        if (message.ScheduledScanId == _scanId
            && !message.IsEnabled)
        {
            await TryCloseAsync();
        }
    }

    public async Task DelayScheduledScan(DelayOption delayOption)
    {
        // Closing comes before the client call, so the notification is already gone while the
        // delay request runs; the new time is delayOption converted by ToTime().
        await TryCloseAsync();
        await _scheduledScanClient.DelayScheduledScan(_scanId, delayOption.ToTime());
    }
}
