/*
 * Contract for a loop that tries to resend failed notification center events.
 */
namespace Calvelix.Infrastructure.NotificationCenter.InAppEvents;

public interface INotificationCenterEventLoop
{
    Task TrySendFailedEvents();
}
