using Xunit;

namespace Calvelix.Utilities.Tests;

public class TaskExtensionTests
{
    [Fact]
    public async Task FirstSuccessfulTask_skips_failed_and_throwing_tasks()
    {
        var failed = Task.FromResult(false);
        var throwing = Task.FromException<bool>(new IOException());
        // Finishes last, so the result shows failed and faulted tasks are skipped, not that the
        // first to finish wins.
        var slowSuccess = Task.Delay(50).ContinueWith(_ => true);

        // The result is the task itself, hence Assert.Same.
        var first = await TaskExtension.FirstSuccessfulTask(new[] { failed, throwing, slowSuccess },
            isSuccess: ok => ok,
            whenAllTasksFailed: _ => Task.FromResult(false));

        Assert.Same(slowSuccess, first);
    }

    [Fact]
    public async Task FirstSuccessfulTask_falls_back_when_no_task_succeeds()
    {
        var first = await TaskExtension.FirstSuccessfulTask(new[] { Task.FromResult(1), Task.FromResult(2) },
            isSuccess: value => value > 5,
            whenAllTasksFailed: all => Task.FromResult(all.Length * 100));

        // Neither value exceeds 5, so the fallback gets both tasks: 2 × 100 = 200.
        Assert.Equal(200, await first);
    }
}
