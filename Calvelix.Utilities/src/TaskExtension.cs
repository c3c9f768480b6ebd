using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Utilities;

public static class TaskExtension
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Lets a task run on without being awaited; a failure is logged instead of going unobserved.
    /// </summary>
    public static void Forget(this Task task)
    {
        task.ContinueWith(
            t => Logger.Error(t.Exception, "A task that was not awaited failed"),
            TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// Completes with the first task whose result passes isSuccess. When none does, completes with
    /// the task that whenAllTasksFailed makes from all of them. A task that throws counts as failed.
    /// </summary>
    public static async Task<Task<T>> FirstSuccessfulTask<T>(
        IEnumerable<Task<T>> tasks,
        Func<T, bool> isSuccess,
        Func<Task<T>[], Task<T>> whenAllTasksFailed)
    {
        var allTasks = tasks.ToArray();
        var pending = allTasks.ToList();

        while (pending.Count > 0)
        {
            var completed = await Task.WhenAny(pending);
            pending.Remove(completed);

            if (completed.IsCompletedSuccessfully && isSuccess(completed.Result))
            {
                return completed;
            }
        }

        return whenAllTasksFailed(allTasks);
    }
}
