/*
 * Runs a synchronous action through the Retry<Void> base by wrapping it in a completed task that
 * returns Void.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities;

public class RetrySync: Retry<Void>
{
    public RetrySync(int maxRetries, int msDelayBetweenRetries, Func<Exception, bool> retryOnCondition, Action<Exception, string> onRetryAfterMakingConditon, Action actionToPerform) : base(maxRetries, msDelayBetweenRetries, retryOnCondition, onRetryAfterMakingConditon,
        () =>
        {
            actionToPerform();
            // The action runs before the task is built, so its exceptions are thrown from the
            // delegate call and are never stored in a task.
            return Task.FromResult(new Void());
        })
    {
    }

    public void DontThrowIfAllRetriesFail()
    {
        // The returned task is not awaited, so this method may return before retries and delays
        // finish.
        FallbackIfAllRetriesFail(new Void()).Forget();
    }
}
