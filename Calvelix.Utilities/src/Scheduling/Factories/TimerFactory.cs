/*
 * Creates the three timer kinds and hands each the time provider injected here, so they all read
 * time from the same source. A single-execution timer fires once after the interval. A repeated
 * one ticks until its total time is reached and then runs an optional final action. The infinitely
 * repeated kind also takes an executeOnStart flag, which is passed through unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Utilities.Scheduling.Timers;
using Calvelix.Utilities.Timing;
using ITimer = Calvelix.Utilities.Scheduling.Timers.ITimer;

namespace Calvelix.Utilities.Scheduling.Factories
{
    public class TimerFactory : ITimerFactory
    {
        private readonly ITimeProvider _timeProvider;

        public TimerFactory(ITimeProvider timeProvider)
        {
            _timeProvider = timeProvider;
        }

        public ITimer CreateSingleExecutionTimer(TimeSpan interval, Func<CancellationToken, Task> action)
        {
            return new SingleExecutionTimer(interval, action, _timeProvider);
        }

        public ITimer CreateRepeatedExecutionTimer(TimeSpan interval, TimeSpan totalTime, Func<TimeSpan, CancellationToken, Task> action, Func<Task> finalAction = null)
        {
            return new RepeatedExecutionTimer(interval, totalTime, action, _timeProvider, finalAction);
        }

        public ITimer CreateInfinitelyRepeatedExecutionTimer(TimeSpan interval, Func<CancellationToken, Task> action, bool executeOnStart = false)
        {
            return new InfinitelyRepeatedExecutionTimer(interval, action, _timeProvider, executeOnStart);
        }
    }
}
