using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.Core.Common;

/// <summary>
/// Runs the resume action once the pause has passed, unless the pause is cancelled or replaced
/// first.
/// </summary>
public class ResumeTimer
{
    private readonly object _lock = new object();
    private CancellationTokenSource? _pause;

    public void Schedule(TimeSpan pauseTime, Func<Task> resume)
    {
        CancellationTokenSource pause;
        lock (_lock)
        {
            _pause?.Cancel();
            pause = _pause = new CancellationTokenSource();
        }

        _ = Task.Delay(pauseTime, pause.Token).ContinueWith(
            _ => resume(),
            pause.Token,
            TaskContinuationOptions.OnlyOnRanToCompletion,
            TaskScheduler.Default);
    }

    public void Cancel()
    {
        lock (_lock)
        {
            _pause?.Cancel();
            _pause = null;
        }
    }
}
