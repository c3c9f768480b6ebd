/*
 * Declares async posts of in-app, app-start, connected and log-in events, each returning a bool.
 * App start takes a DateTimeOffset, while the other dated posts take a long.
 */
using Calvelix.Domain.NotificationCenter.EventMetadata;

namespace Calvelix.Infrastructure.NotificationCenter.Controllers
{
    public interface INotificationCenterEventsController
    {
        Task<bool> PostInAppEvent(InAppEventType eventType, string messageId, long creationDate, string url);
        Task<bool> PostAppStartEvent(DateTimeOffset appStartDate);
        Task<bool> PostConnectedEvent();
        Task<bool> PostLogInEvent(long creationDate);
    }
}
