using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities;

public class RetrySync: Retry<Void>
{
    public RetrySync(int timesToRetry, int msToSleepInBetween, Func<Exception, bool> onWhichToRetry, Action<Exception, string> logAction, Action task) : base(timesToRetry, msToSleepInBetween, onWhichToRetry, logAction,
        () =>
        {
            task();
            return Task.FromResult(new Void());
        })
    {
    }

    public void DontThrowIfAllRetriesFail()
    {
        // Fire-and-forget: returns before retries finish, so failures and delays are not observed
        // by the caller.
        FallbackIfAllRetriesFail(new Void()).Forget();
    }
}
