namespace Calvelix.Domain.Concurrency;

/// <summary>
///     Periodic timer that can be used to run asynchronous tasks.
/// </summary>
public interface ITimer
{
    /// <summary>
    ///     Is this timer still running
    /// </summary>
    bool IsRunning { get; }

    /// <summary>
    ///     <para>Start running timer.</para>
    ///     <para>When running, timer will invoke given <paramref name="asyncHandler"/> asynchronously at specified intervals. If <paramref name="asyncHandler"/> is invoked and timer is stopped in the same time, handler won't be awaited and returned.</para>
    /// </summary>
    /// <param name="interval">Time between invoking <paramref name="asyncHandler"/>.</param>
    /// <param name="asyncHandler">Action to run when timer is elapsed.</param>
    /// <param name="executeAtStart">Should the handler be executed for the first time at the timer start</param>
    void Start(TimeSpan interval, Func<Task> asyncHandler, bool executeAtStart = false);

    /// <summary>
    ///     Stop running timer
    /// </summary>
    void Stop();
}
