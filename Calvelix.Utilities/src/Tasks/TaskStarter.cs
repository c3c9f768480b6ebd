using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Tasks;

/// <summary>
/// Start runs the work on the thread pool; Forget runs it on the caller's thread up to its first
/// await. Neither waits for the work, and a failure is logged.
/// </summary>
public class TaskStarter : ITaskStarter
{
    public void Start(Action action)
    {
        Task.Run(action).Forget();
    }

    public void Start(Func<Task> func)
    {
        Task.Run(func).Forget();
    }

    public void Forget(Func<Task> func)
    {
        func().Forget();
    }
}
