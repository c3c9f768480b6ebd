using System;
using System.Threading.Tasks;

namespace Calvelix.Application.Utilities;

/// <summary>
/// Runs work on the UI thread, directly when already on it.
/// </summary>
public class UserInterfaceThreadExecutor : IUserInterfaceThreadExecutor
{
    public Task ExecuteAsync(Func<Task> action) => Caliburn.Micro.Execute.OnUIThreadAsync(action);

    public void Execute(Action action) => Caliburn.Micro.Execute.OnUIThread(action);
}
