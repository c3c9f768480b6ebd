/*
 * Contract for attaching a WPF HwndSourceHook to the given handle so the hook receives that
 * window's messages.
 */
using System;
using System.Windows.Interop;

namespace Calvelix.Utilities.Windows.WindowsMessaging.Wrappers
{
    public interface IWindowMessageHookRegistry
    {
        void AddHook(IntPtr processHandle, HwndSourceHook hook);
    }
}
