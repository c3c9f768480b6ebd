/*
 * Adapts an async task with no result to the generic Retry<Void> base by wrapping it so that it
 * returns a Void.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities;

public class Retry: Retry<Void>
{
    public Retry(int timesToRetry, int msToSleepInBetween, Func<Exception, bool> onWhichToRetry, Action<Exception, string> logAction, Func<Task> task) : base(timesToRetry, msToSleepInBetween, onWhichToRetry, logAction, 
        async () =>
        {
            await task();
            // Void only fills the base's result type and carries no data.
            return new Void();
        })
    {
    }

    public async Task DontThrowIfAllRetriesFail()
    {
        // Any Void instance works as the fallback value, since it holds nothing.
        await FallbackIfAllRetriesFail(new Void());
    }
}
