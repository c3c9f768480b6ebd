/*
 * Declares a timer started with an interval and an async handler; executeAtStart defaults to
 * false.
 */
namespace Calvelix.Domain.Concurrency;

public interface ITimerObsolete
{
    bool IsRunning { get; }
    void Start(TimeSpan interval, Func<Task> asyncHandler, bool executeAtStart = false);
    void Stop();
}
