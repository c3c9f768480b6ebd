using Calvelix.Utilities;
using Xunit;

namespace Calvelix.Utilities.Tests;

public class RetryTests
{
    [Fact]
    public async Task Retries_accepted_failures_until_the_task_succeeds()
    {
        var attempts = 0;
        var logged = 0;

        // Throws on attempts 1 and 2, returns 42 on attempt 3; the callback runs once per retried
        // failure, hence 2. Delay 0 keeps the test fast.
        var result = await new Retry<int>(5, 0, e => e is IOException, (_, _) => logged++, () =>
            ++attempts < 3 ? throw new IOException() : Task.FromResult(42)).FallbackIfAllRetriesFail(-1);

        Assert.Equal(42, result);
        Assert.Equal(3, attempts);
        Assert.Equal(2, logged);
    }

    [Fact]
    public async Task Gives_the_fallback_after_the_given_number_of_attempts()
    {
        var attempts = 0;

        // 3 is the total number of attempts, the first included.
        var result = await new Retry<string>(3, 0, _ => true, null, () =>
        {
            attempts++;
            throw new IOException();
        }).FallbackIfAllRetriesFail("fallback");

        Assert.Equal("fallback", result);
        Assert.Equal(3, attempts);
    }

    [Fact]
    public async Task A_failure_the_filter_rejects_reaches_the_caller_at_once()
    {
        var attempts = 0;
        // InvalidOperationException fails the filter, so it is neither retried nor replaced by the
        // fallback.
        var retry = new Retry<int>(3, 0, e => e is IOException, null, () =>
        {
            attempts++;
            throw new InvalidOperationException();
        });

        await Assert.ThrowsAsync<InvalidOperationException>(() => retry.FallbackIfAllRetriesFail());
        Assert.Equal(1, attempts);
    }

    [Fact]
    public void RetrySync_swallows_the_last_failure()
    {
        var attempts = 0;

        // Two attempts in total, and the last exception is not rethrown.
        new RetrySync(2, 0, _ => true, (_, _) => { }, () =>
        {
            attempts++;
            throw new IOException();
        }).DontThrowIfAllRetriesFail();

        Assert.Equal(2, attempts);
    }
}
