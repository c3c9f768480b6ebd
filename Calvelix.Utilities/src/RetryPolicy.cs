using Polly;

namespace Calvelix.Utilities;

public static class RetryPolicy
{
    /// <summary>
    /// Runs the action up to retryCount times, until the first success. Each failure goes to onError;
    /// none reaches the caller.
    /// </summary>
    public static async Task Retry(Func<Task> action, int retryCount, Action<Exception> onError)
    {
        PolicyResult result = await Policy.Handle<Exception>()
            .RetryAsync(retryCount - 1, (ex, _) => onError(ex))
            .ExecuteAndCaptureAsync(action);
        if (result.Outcome == OutcomeType.Failure)
        {
            onError(result.FinalException);
        }
    }
}
