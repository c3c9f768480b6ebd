/*
 * Turns a cancellation token into a task that never succeeds and becomes Canceled once the token
 * is cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Extensions;

public static class CancellationTokenExtensions
{
    public static Task GetCancellationTask(
        this CancellationToken token
        )
    {
        var tcs = new TaskCompletionSource();
        // An already-cancelled token runs the callback immediately, so the returned task is
        // canceled on return.
        token.Register(() => tcs.TrySetCanceled());
        return tcs.Task;
    }
    
    public static Task<T> GetCancellationTask<T>(
        this CancellationToken token
    )
    {
        var tcs = new TaskCompletionSource<T>();
        token.Register(() => tcs.TrySetCanceled());
        return tcs.Task;
    }
}
