/*
 * Declares a timer that runs an async handler at an interval, optionally also at start.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Concurrency
{
    public interface ITimer
    {
        void Start(TimeSpan interval, Func<Task> asyncHandler, bool executeAtStart = false);
        void Stop();
        bool IsRunning { get; }
    }
}
