/*
 * Supplies Rx's shared default scheduler for time-based operations.
 */
using System.Reactive.Concurrency;

namespace Calvelix.Utilities.Reactive.Scheduling;

public class DefaultSchedulerProvider : ISchedulerProvider
{
    public IScheduler GetForTimeBaseOperations() => DefaultScheduler.Instance;
}
