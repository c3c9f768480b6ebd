/*
 * Declares a single async retry entry point, TrySendFailedEvents.
 */
namespace Calvelix.Infrastructure.NotificationCenter.InAppEvents
{
    public interface INotificationCenterEventLoop
    {
        Task TrySendFailedEvents();
    }
}
