/*
 * When realtime protection resumes, shows an auto-closing "safe" notification with a Got it button
 * and then fires an analytics screen-view event. Both happen only while status notifications are
 * enabled.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Notifications.AntivirusNotifications;
using Calvelix.Settings.Observers;
using Calvelix.Utilities;

namespace TelleRen.RealtimeProtection.Notifier;

public class RealtimeProtectionNotifier : IHandle<RealtimeProtectionResumed>
{
    private readonly IAntivirusNotificationManager _notificationManager;
    private readonly IStatusNotificationsObserver _statusNotificationsObserver;
    private readonly IAnalyticsController _analyticsController;

    public RealtimeProtectionNotifier(IAntivirusNotificationManager notificationManager,
        IStatusNotificationsObserver statusNotificationsObserver,
        IAnalyticsController analyticsController)
    {
        _notificationManager = notificationManager;
        _statusNotificationsObserver = statusNotificationsObserver;
        _analyticsController = analyticsController;
    }

    public async Task HandleAsync(RealtimeProtectionResumed message, CancellationToken cancellationToken)
    {
        // With status notifications disabled, the handler returns early, so no analytics event is
        // sent either.
        if (!_statusNotificationsObserver.IsEnabled)
        {
            return;
        }

        await _notificationManager.ShowWithAutoClose(new NotificationModel
        {
            Type = AntivirusIconType.Safe,
            MainText = Texts.Antivirus_RealtimeProtectionResumedNotification_MainText,
            Description = Texts.Antivirus_RealtimeProtectionResumedNotification_Description,
            PrimaryAction = (Texts.GotIt, null)
        });

        // The analytics task is not awaited, so the handler finishes without waiting on it. It
        // starts only after the notification call has completed.
        TaskExtension.Forget(_analyticsController.TriggerScreenViewEvent("Notification", "RealtimeBackOn"));
    }
}
