/*
 * Turns a notification category on or off and resets its count of times it has been closed.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Common.Notifications.CustomNotifications.Configurators;

public interface INotificationCategoryStatusUpdater
{
    Task UpdateAndResetTimesClosed(NotificationCategoryType categoryType, bool isEnabled);
}
