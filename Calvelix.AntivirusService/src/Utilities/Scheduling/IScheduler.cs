/*
 * Delays an async action by a TimeSpan, in two variants, and offers Stop.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Scheduling
{
    public interface IScheduler
    {
        void ExecuteAfter(TimeSpan afterTime, Func<Task> action);

        void ExecuteAfterOrContinueCurrent(TimeSpan afterTime, Func<Task> action);

        void Stop();
    }
}
