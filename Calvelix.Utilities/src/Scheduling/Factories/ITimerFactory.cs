/*
 * Declares creation of three kinds of timers, each returned as the project's ITimer with an async
 * callback. A timer can run once after an interval, repeat over a total time with an optional
 * final callback, or repeat without end, optionally also running at start.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Utilities.Scheduling.Timers;

namespace Calvelix.Utilities.Scheduling.Factories;

public interface ITimerFactory
{
    Timers.ITimer CreateSingleExecutionTimer(TimeSpan interval, Func<CancellationToken, Task> action);
    Timers.ITimer CreateRepeatedExecutionTimer(TimeSpan interval, TimeSpan totalTime, Func<TimeSpan, CancellationToken, Task> action, Func<Task> finalAction = null);
    Timers.ITimer CreateInfinitelyRepeatedExecutionTimer(TimeSpan interval, Func<CancellationToken, Task> action, bool executeOnStart = false);
}
