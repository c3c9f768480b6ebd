using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.Core.Common;

/// <summary>
/// Counts the engine calls in progress, so that the status changes the engine reports during a
/// call can be told from the ones it makes on its own.
/// </summary>
public class EngineCalls
{
    private int _inProgress;

    public bool AnyInProgress => Volatile.Read(ref _inProgress) > 0;

    public async Task Run(Func<Task> call)
    {
        Interlocked.Increment(ref _inProgress);
        try
        {
            await call();
        }
        finally
        {
            Interlocked.Decrement(ref _inProgress);
        }
    }
}
