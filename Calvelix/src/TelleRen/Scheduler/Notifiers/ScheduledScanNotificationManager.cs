using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Scheduler.Notifications;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;

namespace TelleRen.Scheduler.Notifiers;

/// <summary>
/// Tells the user that a scheduled scan starts soon, with the offer to delay it, or that it waits
/// for the scan in progress to finish.
/// </summary>
public class ScheduledScanNotificationManager :
    IHandle<ScheduledScanStartingSoon>,
    IHandle<ScheduledScanDelayedUntilCurrentFinishes>
{
    private readonly ICustomNotificationNotifier _notificationNotifier;

    public ScheduledScanNotificationManager(ICustomNotificationNotifier notificationNotifier)
    {
        _notificationNotifier = notificationNotifier;
    }

    /// <summary>
    /// Missed scans get a separate description; the title and the offer to delay are the same for
    /// both.
    /// </summary>
    public async Task HandleAsync(ScheduledScanStartingSoon message, CancellationToken cancellationToken)
    {
        // The secondary action opens the delay picker as its own notification, passing
        // message.ScanId as its parameter.
        await _notificationNotifier.Show(new NotificationModel
        {
            CategoryType = NotificationCategoryType.AvFullScanStartingSoon,
            Type = NotificationType.UnnecessaryAction,
            MainText = Texts.Antivirus_Notification_ScheduledFullScanStartingSoon_Title,
            Description = message.IsMissed
                ? Texts.Antivirus_Notification_MissedScheduledFullScanStartingSoon_Description
                : Texts.Antivirus_Notification_ScheduledFullScanStartingSoon_Description,
            SecondaryAction = (Texts.Antivirus_Notification_ScheduledFullScanStartingSoon_SecondaryActionText,
                async () => await _notificationNotifier.Show<DelayScheduledScanNotificationViewModel>(message.ScanId)),
            IsSuggestToTurnOffFeatureEnabled = true,
        });
    }

    public async Task HandleAsync(ScheduledScanDelayedUntilCurrentFinishes message, CancellationToken cancellationToken)
    {
        // Uses the starting-soon category but has no secondary action, so there is nothing to
        // delay here.
        await _notificationNotifier.Show(new NotificationModel
        {
            CategoryType = NotificationCategoryType.AvFullScanStartingSoon,
            Type = NotificationType.UnnecessaryAction,
            MainText = Texts.Antivirus_Notification_ScanWillStartWhenCurrentFinishes_TItle,
            Description = Texts.Antivirus_Notification_ScanWillStartWhenCurrentFinishes_Description,
        });
    }
}
