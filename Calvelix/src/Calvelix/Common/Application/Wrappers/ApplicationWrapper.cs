using System.Windows.Interop;

namespace Calvelix.Common.Application.Wrappers;

/// <summary>
/// The running WPF application.
/// </summary>
public class ApplicationWrapper : IApplication
{
    public nint? GetMainWindowHandle()
    {
        var mainWindow = System.Windows.Application.Current?.MainWindow;
        if (mainWindow == null) return null;

        var handle = new WindowInteropHelper(mainWindow).Handle;
        // Handle is zero until the window's native handle exists, and that case also returns null.
        return handle == nint.Zero ? null : handle;
    }
}
