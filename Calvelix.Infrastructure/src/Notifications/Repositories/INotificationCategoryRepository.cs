/*
 * Stores notification categories, each with a times-closed counter per category type. Setting a
 * category's enabled state through UpdateAndResetTimesClosed also resets that counter.
 */
using Calvelix.Domain.Settings.Notifications;

namespace Calvelix.Infrastructure.Notifications.Repositories
{
    public interface INotificationCategoryRepository
    {
        Task<List<NotificationCategory>> GetAll();
        Task<NotificationCategory> Get(NotificationCategoryType categoryType);
        Task IncreaseTimesClosed(NotificationCategoryType categoryType);
        Task UpdateAndResetTimesClosed(NotificationCategoryType categoryType, bool isEnabled);
    }
}
