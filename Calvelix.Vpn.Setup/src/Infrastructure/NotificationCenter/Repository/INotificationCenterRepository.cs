/*
 * Declares async persistence for the notification center. Notifications are saved or deleted as a
 * list or one at a time, and can be read all at once or by message id. It also keeps flags for
 * whether log-in and connected events were sent, and the calls that save those flags take no
 * argument. Failed in-app event metadata is saved one at a time, read back as a list, and deleted
 * in lists.
 */
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;

namespace Calvelix.Infrastructure.NotificationCenter.Repository
{
    public interface INotificationCenterRepository
    {
        Task<List<InAppNotification>> GetNotifications();
        Task<InAppNotification?> GetNotification(string messageId);
        Task SaveNotifications(List<InAppNotification> notifications);
        Task SaveNotification(InAppNotification notification);
        Task DeleteNotifications(List<InAppNotification> notifications);
        Task<bool> GetIsLoggedInEventSent();
        Task SaveIsLoggedInEventSent();
        Task<bool> GetIsConnectedEventSent();
        Task SaveIsConnectedEventSent();
        Task<List<InAppEventMetadata>> GetFailedInAppEvents();
        Task SaveFailedInAppEvent(InAppEventMetadata inAppEvent);
        Task DeleteFailedInAppEvents(List<InAppEventMetadata> inAppEvents);
    }
}
