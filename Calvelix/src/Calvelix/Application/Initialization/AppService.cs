using System;
using System.Windows;
using Caliburn.Micro;

namespace Calvelix.Application.Initialization;

/// <summary>
/// Answers for the app's main window (the shell): whether it is active or shown, and brings it to
/// the front or hides it to the tray.
/// </summary>
public class AppService : IAppService
{
    public bool IsActive() => OnUIThread(() => MainWindow?.IsActive ?? false);

    public bool IsWindowVisible() => OnUIThread(() => MainWindow is { IsVisible: true } window && window.WindowState != WindowState.Minimized);

    public void BringAppToFront()
    {
        Execute.OnUIThread(() => (MainWindow as ShellView)?.ShowShellWindow(this, EventArgs.Empty));
    }

    public void Hide()
    {
        Execute.OnUIThread(() => MainWindow?.Hide());
    }

    private static Window? MainWindow => System.Windows.Application.Current?.MainWindow;

    private static T OnUIThread<T>(Func<T> read)
    {
        var result = default(T);
        Execute.OnUIThread(() => result = read());
        return result!;
    }
}
