using System;
using System.Threading;

namespace Calvelix.Application.Initialization;

/// <summary>
/// Keeps one copy of the app running in a user session. A second copy signals the running one to
/// come to the front and ends; the running one raises BringToFront for that signal.
/// </summary>
public static class AppSingleInstance
{
    private const string InstanceMutexName = "Calvelix.App.SingleInstance";
    private const string BringToFrontSignalName = "Calvelix.App.BringToFront";

    private static Mutex _instanceMutex;
    private static EventWaitHandle _bringToFrontSignal;
    private static RegisteredWaitHandle _bringToFrontWait;
    private static bool _isFirstInstance;

    /// <summary>
    /// Raised on a thread-pool thread; handlers move to the UI thread themselves.
    /// </summary>
    public static event EventHandler BringToFront;

    /// <summary>
    /// True when the app was started to show its window (not with /noShow, to the tray) or has
    /// been brought to the front since.
    /// </summary>
    public static bool IsActive { get; private set; }

    /// <summary>
    /// True while one of the app's windows has the focus.
    /// </summary>
    public static bool IsWindowActive { get; private set; }

    /// <summary>
    /// Returns false when another copy already runs; that copy is then asked to come to the front.
    /// </summary>
    public static bool Start(System.Windows.Application application, bool showWindow)
    {
        _instanceMutex = new Mutex(true, InstanceMutexName, out _isFirstInstance);
        _bringToFrontSignal = new EventWaitHandle(false, EventResetMode.AutoReset, BringToFrontSignalName);
        if (!_isFirstInstance)
        {
            _bringToFrontSignal.Set();
            return false;
        }

        IsActive = showWindow;
        application.Activated += (_, _) => IsWindowActive = true;
        application.Deactivated += (_, _) => IsWindowActive = false;
        _bringToFrontWait = ThreadPool.RegisterWaitForSingleObject(_bringToFrontSignal, (_, _) => FireBringToFront(), null, Timeout.Infinite, false);

        return true;
    }

    public static void FireBringToFront()
    {
        IsActive = true;
        BringToFront?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Called on the thread that called Start; only the first copy owns the mutex.
    /// </summary>
    public static void Stop()
    {
        _bringToFrontWait?.Unregister(null);
        _bringToFrontSignal?.Dispose();
        if (_isFirstInstance)
        {
            _instanceMutex.ReleaseMutex();
        }

        _instanceMutex?.Dispose();
    }
}
