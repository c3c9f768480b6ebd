/*
 * Runs asynchronous callbacks once after a delay or over and over at an interval, either for a
 * total time or until stopped. Pause, Continue and Stop control the running schedule.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Scheduling;

public interface IScheduler
{
    void ExecuteAfter(TimeSpan afterTime, Func<Task> action);

    void ExecuteAfterOrContinueCurrent(TimeSpan afterTime, Func<Task> action);

    /// <summary>
    /// The overloads that take a total time pass each callback a TimeSpan and accept an optional
    /// finalAction; the others pass a CancellationToken instead.
    /// </summary>
    void ExecuteRepeatedly(TimeSpan interval, TimeSpan totalTime, Func<TimeSpan, Task> action, Func<Task>? finalAction = null);

    void ExecuteRepeatedly(TimeSpan interval, Func<CancellationToken, Task> action);

    Task ExecuteOnStartAndRepeatedly(TimeSpan interval, TimeSpan totalTime, Func<TimeSpan, Task> action, Func<Task>? finalAction = null);

    Task ExecuteOnStartAndRepeatedly(TimeSpan interval, Func<Task> action);

    Task ExecuteOnStartAndRepeatedly(TimeSpan interval, Func<CancellationToken, Task> action);

    void Stop();

    void Pause();

    void Continue();

    TimeSpan GetTimeUntilNextElapse();
}
