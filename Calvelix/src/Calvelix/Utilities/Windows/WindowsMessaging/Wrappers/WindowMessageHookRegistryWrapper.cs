/*
 * Attaches a hook to the WPF HwndSource of the given window handle, passing on only messages whose
 * handle equals it and returning zero for all others. Nothing is attached when FromHwnd finds no
 * source.
 */
using System.Windows.Interop;

namespace Calvelix.Utilities.Windows.WindowsMessaging.Wrappers;

public class WindowMessageHookRegistryWrapper : IWindowMessageHookRegistry
{
    public void AddHook(IntPtr processHandle, HwndSourceHook hook)
    {
        HwndSource.FromHwnd(processHandle)
            ?.AddHook((IntPtr handle, int messageType, IntPtr customParam, IntPtr pointerToMessage, ref bool handled) =>
                processHandle.Equals(handle)
                    ? hook.Invoke(handle, messageType, customParam, pointerToMessage, ref handled)
                    : IntPtr.Zero);
    }
}
