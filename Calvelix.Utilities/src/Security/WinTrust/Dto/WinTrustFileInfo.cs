using System;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.Security.WinTrust.Dto;

// https://learn.microsoft.com/en-us/windows/win32/api/wintrust/ns-wintrust-wintrust_file_info
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class WinTrustFileInfo
{
    public WinTrustFileInfo(string filePath)
    {
        pcwszFilePath = filePath;
    }

    public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));

    /// <summary>
    /// CharSet.Unicode marshals the path as a wide string, as the native struct expects.
    /// </summary>
    public string pcwszFilePath;

    public IntPtr hFile = IntPtr.Zero;

    public IntPtr pgKnownSubject = IntPtr.Zero;
}
