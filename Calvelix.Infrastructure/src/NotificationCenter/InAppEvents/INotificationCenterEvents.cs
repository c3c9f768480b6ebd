/*
 * Tracks notification center events for messages. Delivery, open, close and click return plain
 * tasks, while the generic in-app event and the log-in, app start and connected events return a
 * bool.
 */
using Calvelix.Domain.NotificationCenter.EventMetadata;

namespace Calvelix.Infrastructure.NotificationCenter.InAppEvents
{
    public interface INotificationCenterEvents
    {
        Task TrackDelivery(string messageId);
        Task TrackInAppOpen(string messageId);
        Task TrackInAppClose(string messageId);
        Task TrackInAppClick(string messageId, string url);
        Task<bool> TrackInAppEvent(InAppEventType eventType, string messageId, long creationDate, string url);
        Task<bool> TrackLogIn();
        Task<bool> TrackAppStart();
        Task<bool> TrackConnected();
    }
}
