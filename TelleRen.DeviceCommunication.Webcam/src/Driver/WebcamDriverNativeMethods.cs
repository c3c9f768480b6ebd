using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace TelleRen.DeviceCommunication.Webcam.Driver;

/// <summary>
/// P/Invoke declarations for opening the driver's device object and exchanging IOCTLs with it.
/// </summary>
public static class WebcamDriverNativeMethods
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/fileapi/nf-fileapi-createfilew
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern SafeFileHandle CreateFileW(
        string lpFileName,
        uint dwDesiredAccess,
        EFileShare dwShareMode,
        IntPtr lpSecurityAttributes,
        ECreationDisposition dwCreationDisposition,
        uint dwFlagsAndAttributes,
        IntPtr hTemplateFile);

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/fileio/cancelioex-func
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern bool CancelIoEx(SafeFileHandle hFile, IntPtr lpOverlapped);

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/ioapiset/nf-ioapiset-deviceiocontrol
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern bool DeviceIoControl(
        SafeFileHandle hDevice,
        EIOControlCode dwIoControlCode,
        IntPtr lpInBuffer,
        uint nInBufferSize,
        IntPtr lpOutBuffer,
        uint nOutBufferSize,
        IntPtr lpBytesReturned,
        IntPtr lpOverlapped);
}
