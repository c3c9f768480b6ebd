/*
 * Persists notification center state in three groups: stored notifications looked up by message
 * id, flags recording whether the log-in and connected events were sent, and failed in-app events.
 */
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;

namespace Calvelix.Infrastructure.NotificationCenter.Repository;

public interface INotificationCenterRepository
{
    Task<List<InAppNotification>> GetNotifications();
    Task<InAppNotification?> GetNotification(string messageId);
    Task SaveNotifications(List<InAppNotification> notifications);
    Task SaveNotification(InAppNotification notification);
    Task DeleteNotifications(List<InAppNotification> notifications);

    Task<bool> GetIsLoggedInEventSent();
    Task SaveIsLoggedInEventSent(bool isSent);
    Task<bool> GetIsConnectedEventSent();
    Task SaveIsConnectedEventSent(bool isSent);

    /// <summary>
    /// Failed events are read as a whole list, saved one at a time and deleted in batches.
    /// </summary>
    Task<List<InAppEventMetadata>> GetFailedInAppEvents();
    Task SaveFailedInAppEvent(InAppEventMetadata inAppEvent);
    Task DeleteFailedInAppEvents(List<InAppEventMetadata> inAppEvents);
}
