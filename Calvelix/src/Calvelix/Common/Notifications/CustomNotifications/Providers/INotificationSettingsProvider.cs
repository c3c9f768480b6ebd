/*
 * Reads notification settings per category: all categories as a dictionary, a single enabled flag,
 * or whether to suggest turning a category off.
 */
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Common.Notifications.CustomNotifications.Providers;

public interface INotificationSettingsProvider
{
    Task<Dictionary<NotificationCategoryType, bool>> GetAll();
    Task<bool> IsEnabled(NotificationCategoryType notificationCategory);
    Task<bool> ShouldSuggestToTurnOff(NotificationCategoryType notificationCategory);
}
