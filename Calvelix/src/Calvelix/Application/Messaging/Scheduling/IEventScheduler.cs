/*
 * A scheduler handle that callers start and stop, as returned by the scheduler factory.
 */
namespace Calvelix.Application.Messaging.Scheduling;

public interface IEventScheduler
{
    void Start();
    void Stop();
}
