/*
 * Posts notification center events asynchronously, each returning a bool. In-app and log-in events
 * take a creation date as a long, while app start takes a DateTimeOffset.
 */
using Calvelix.Domain.NotificationCenter.EventMetadata;

namespace Calvelix.Infrastructure.NotificationCenter.Controllers;

public interface INotificationCenterEventsController
{
    Task<bool> PostInAppEvent(InAppEventType eventType, string messageId, long creationDate, string url);
    Task<bool> PostAppStartEvent(DateTimeOffset appStartDate);
    Task<bool> PostConnectedEvent();
    Task<bool> PostLogInEvent(long creationDate);
}
