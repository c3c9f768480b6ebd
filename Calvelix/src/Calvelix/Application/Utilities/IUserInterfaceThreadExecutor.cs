/*
 * Runs work on the user interface thread, as a plain action or as an awaitable task.
 */
using Calvelix.Utilities.Reactive;

namespace Calvelix.Application.Utilities;

public interface IUserInterfaceThreadExecutor
{
    Task ExecuteAsync(Func<Task> action);
    void Execute(Action action);
}
