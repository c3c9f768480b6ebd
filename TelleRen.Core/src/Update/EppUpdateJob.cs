using System;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Update;

namespace TelleRen.Core.Update;

public class EppUpdateJob : IUpdateJob
{
    private readonly TaskCompletionSource<FinishDetails> _finished =
        new TaskCompletionSource<FinishDetails>(TaskCreationOptions.RunContinuationsAsynchronously);

    public EppUpdateJob(bool isUpdateBySystem)
    {
        IsUpdateBySystem = isUpdateBySystem;
    }

    public bool IsUpdateBySystem { get; }

    public bool IsFinished => _finished.Task.IsCompleted;

    public Task<FinishDetails> WaitUntilFinished() => _finished.Task;

    /// <summary>
    /// Returns no sooner than the delay after the job finished; a job that finished long ago
    /// returns at once.
    /// </summary>
    public async Task<FinishDetails> WaitUntilFinishedWithDelay(TimeSpan delay)
    {
        var details = await _finished.Task;
        var remaining = details.FinishedAt + delay - DateTime.UtcNow;
        if (remaining > TimeSpan.Zero)
        {
            await Task.Delay(remaining);
        }

        return details;
    }

    /// <summary>
    /// Only the first call counts.
    /// </summary>
    public void Finish(DateTime finishedAtUtc) => _finished.TrySetResult(new FinishDetails(finishedAtUtc));

    public static EppUpdateJob CreateFinished()
    {
        var job = new EppUpdateJob(true);
        job.Finish(DateTime.MinValue);
        return job;
    }
}
