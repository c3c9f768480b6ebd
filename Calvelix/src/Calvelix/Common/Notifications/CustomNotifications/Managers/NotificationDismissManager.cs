/*
 * Counts how often the user dismisses notifications of each category. For each closed-notification
 * message that was a dismissal and not of the critical category, it logs the category, maps it to
 * the persistence enum and asks the category repository to increment that category's times-closed
 * count.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Mappers;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Infrastructure.Notifications.Repositories;

namespace Calvelix.Common.Notifications.CustomNotifications.Managers
{
    public class NotificationDismissManager : IHandle<NotificationClosed>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly INotificationCategoryRepository _notificationsSettingsRepository;

        public NotificationDismissManager(INotificationCategoryRepository notificationsSettingsRepository)
        {
            _notificationsSettingsRepository = notificationsSettingsRepository;
        }
        
        public async Task HandleAsync(NotificationClosed message, CancellationToken cancellationToken)
        {
            // A close that was not a dismissal leaves the stored count unchanged.
            if (!message.IsDismissed)
            {
                return;
            }

            var notificationCategory = message.CategoryType;

            // Critical notifications are never counted, so their stored count is not touched here.
            if (notificationCategory == NotificationCategoryType.Critical)
            {
                return;
            }

            _logger.Info($"Notification category {notificationCategory} is was dismissed");
            
            // ToPersistence throws ArgumentOutOfRangeException for a category it does not list, so
            // such a message fails here before the repository is called.
            await _notificationsSettingsRepository.IncreaseTimesClosed(notificationCategory.ToPersistence());
        }
    }
}
