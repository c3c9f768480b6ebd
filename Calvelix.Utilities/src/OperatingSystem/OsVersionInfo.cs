/*
 * Sequential layout of the native OSVERSIONINFO record. Only major, minor and build are readable
 * outside the struct, and size, platform id and the 128-character ByValTStr hold the layout in
 * place.
 */
namespace Calvelix.Utilities.OperatingSystem;

using System;
using System.Runtime.InteropServices;

/// <remarks>
/// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/winnt/ns-winnt-_osversioninfoa
/// </remarks>
[StructLayout(LayoutKind.Sequential)]
internal struct OsVersionInfo
{
    private readonly uint OsVersionInfoSize;

    internal readonly uint MajorVersion;

    internal readonly uint MinorVersion;

    internal readonly uint BuildNumber;

    private readonly uint PlatformId;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    private readonly string CSDVersion;
}
