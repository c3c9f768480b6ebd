using Polly;

namespace Calvelix.Utilities;

public static class PolicyExtensions
{
    /// <summary>
    /// The timeout wraps the whole policy, all of its retries included.
    /// </summary>
    public static IAsyncPolicy WithTimeoutAsync(this IAsyncPolicy policy, TimeSpan timeout) =>
        Policy.TimeoutAsync(timeout, Polly.Timeout.TimeoutStrategy.Pessimistic).WrapAsync(policy);

    public static IAsyncPolicy WithTimeoutAsync(this IAsyncPolicy policy, int timeoutInSeconds) =>
        policy.WithTimeoutAsync(TimeSpan.FromSeconds(timeoutInSeconds));

    /// <summary>
    /// Any exception that leaves the policy, a timeout included, gives the fallback value.
    /// </summary>
    public static IAsyncPolicy<T> WithFallbackAsync<T>(this IAsyncPolicy policy, T fallbackValue) =>
        Policy<T>.Handle<Exception>().FallbackAsync(fallbackValue).WrapAsync(policy);

    /// <summary>
    /// Synchronous form: any exception that leaves the policy gives the fallback value.
    /// </summary>
    public static ISyncPolicy<T> WithFallback<T>(this ISyncPolicy<T> policy, T fallbackValue) =>
        Policy<T>.Handle<Exception>().Fallback(fallbackValue).Wrap(policy);
}
