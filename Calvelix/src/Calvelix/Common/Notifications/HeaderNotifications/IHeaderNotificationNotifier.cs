/*
 * Shows or hides header notifications by notification type.
 */
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Common.Notifications.HeaderNotifications;

public interface IHeaderNotificationNotifier
{
    /// <summary>
    /// Defaults give a static display, no action and an empty custom message.
    /// </summary>
    Task Show(NotificationType notificationType,
        NotificationDisplay notificationDisplay = NotificationDisplay.Static,
        Action? notificationAction = null,
        string customMessage = "");

    Task Hide(NotificationType notificationType);
}
