using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.RealtimeProtection.Notifications;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;

namespace TelleRen.RealtimeProtection.Notifier;

/// <summary>
/// Tells the user that a real-time protection pause ends soon, with the offer to extend it, as
/// NetProtectionNotificationManager does for web protection.
/// </summary>
public class RealtimeProtectionNotificationManager : IHandle<RealtimeResumingSoon>
{
    private readonly ICustomNotificationNotifier _notificationNotifier;

    public RealtimeProtectionNotificationManager(ICustomNotificationNotifier notificationNotifier)
    {
        _notificationNotifier = notificationNotifier;
    }

    public async Task HandleAsync(RealtimeResumingSoon message, CancellationToken cancellationToken)
    {
        // The secondary action opens the delay notification, which offers the pause lengths.
        await _notificationNotifier.Show(new NotificationModel
        {
            CategoryType = NotificationCategoryType.AvPauseEndingSoon,
            Type = NotificationType.UnnecessaryAction,
            MainText = string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_Notification_RealtimePauseEndingSoon_MainText, message.ResumingIn.TotalMinutes),
            Description = null,
            SecondaryAction = (Texts.Antivirus_Notification_RealtimePauseEndingSoon_PrimaryActionText,
                async () => await _notificationNotifier.Show<DelayRealtimeNotificationViewModel>()),
            IsSuggestToTurnOffFeatureEnabled = true,
        });
    }
}
