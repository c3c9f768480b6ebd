/*
 * Exposes three user32 window functions, for showing or restoring a window, bringing it to the
 * foreground and reading its screen rectangle, through public wrappers around private P/Invoke
 * declarations. Each wrapper passes its arguments straight through and returns the native result
 * unchanged.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Calvelix.Application.Processes.Strategies;

public static class ApplicationWindowNativeMethods
{
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr handle, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern int SetForegroundWindow(IntPtr handle);
    
    [DllImport("user32.dll")]
    private static extern bool GetWindowRect(IntPtr hWnd, out Rectangle lpRect);
    
    public static bool ShowWindowExt(IntPtr handle, int nCmdShow)
    {
        return ShowWindow(handle, nCmdShow);
    }

    public static int SetForegroundWindowExt(IntPtr handle)
    {
        return SetForegroundWindow(handle);
    }
    
    public static bool GetWindowRectExt(IntPtr hWnd, out Rectangle lpRect)
    {
        return GetWindowRect(hWnd, out lpRect);
    }
}
