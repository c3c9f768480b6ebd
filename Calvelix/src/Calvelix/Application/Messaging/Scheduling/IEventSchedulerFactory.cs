/*
 * Schedules T at an interval; CreateNew returns the scheduler, so callers control Start and Stop.
 */
namespace Calvelix.Application.Messaging.Scheduling;

public interface IEventSchedulerFactory
{
    void StartNew<T>(TimeSpan interval) where T : class, new();
    IEventScheduler CreateNew<T>(TimeSpan interval) where T : class, new();
}
