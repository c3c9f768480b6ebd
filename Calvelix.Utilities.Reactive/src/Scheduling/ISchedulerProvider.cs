/*
 * Abstraction returning the scheduler that time-based operators should run on.
 */
using System.Reactive.Concurrency;

namespace Calvelix.Utilities.Reactive.Scheduling;

public interface ISchedulerProvider
{
    IScheduler GetForTimeBaseOperations();
}
