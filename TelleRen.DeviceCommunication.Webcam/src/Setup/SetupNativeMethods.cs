using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Setup;

/// <summary>
/// P/Invoke declarations for installing and removing a driver package from its INF file. Both
/// return false on failure, and SetLastError lets the caller read the Win32 error code through
/// Marshal.GetLastWin32Error. NeedReboot is a PBOOL: passing IntPtr.Zero lets Windows show its own
/// restart dialog when one is needed.
/// </summary>
public class SetupNativeMethods
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/newdev/nf-newdev-diinstalldriverw
    /// </summary>
    [DllImport("newdev.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern bool DiInstallDriverW(
        [In, Optional] nint hwndParent,
        [In] string InfPath,
        [In] EDiInstallDriverFlag Flags,
        [Out, Optional] nint NeedReboot
    );

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/newdev/nf-newdev-diuninstalldriverw
    /// </summary> 
    [DllImport("newdev.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern bool DiUninstallDriverW(
        [In, Optional] nint hwndParent,
        [In] string InfPath,
        [In] EDiUninstallDriverFlag Flags,
        [Out, Optional] nint NeedReboot
    );
}
