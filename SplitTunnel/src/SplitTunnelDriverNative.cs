/*
 * Declares P/Invoke bindings into the bypasser control library, two per entry point: one loading
 * the x64 DLL and one the x32 DLL, identical except for the path and the 32 suffix. A process can
 * only load a DLL of its own architecture, so callers must use the variant that matches the
 * running process. AcquireDriver can return a handle through its ref parameter, and every other
 * entry point takes that handle. Each call returns an int status and records the last Win32 error.
 */
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

internal static class SplitTunnelDriverNative
{
    /// <summary>
    /// The path is relative, and the library is loaded on first call rather than at startup, so a
    /// missing DLL surfaces as DllNotFoundException at that point.
    /// </summary>
    [DllImport("Resources\\x64\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_AcquireDriver",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int AcquireDriver (
        [In, Out] ref SafeFileHandle handle);

    [DllImport("Resources\\x32\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_AcquireDriver",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int AcquireDriver32 (
        [In, Out] ref SafeFileHandle handle);

    /// <summary>
    /// The handle is passed by ref, so the native side can update the caller's variable during
    /// release.
    /// </summary>
    [DllImport("Resources\\x64\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_ReleaseDriver",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int ReleaseDriver (
        [In, Out] ref SafeFileHandle handle);

    [DllImport("Resources\\x32\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_ReleaseDriver",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int ReleaseDriver32 (
        [In, Out] ref SafeFileHandle handle);

    /// <summary>
    /// Arrays carry no length across this boundary, so each count must not exceed its array's
    /// length. Both address structs go by pointer and are not copied back because they are [In].
    /// The bool marshals as a 4-byte Win32 BOOL by default.
    /// </summary>
    [DllImport("Resources\\x64\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_SplitEnable",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int SplitEnable (
        [In] SafeFileHandle handle,
        [In] ref NativeAdapterAddress mainAddress,
        [In] ref NativeAdapterAddress vpnAddress,
        [In] bool splitForApps,
        [In] NativeApplicationInfo[] splitApps,
        [In] int splitAppCount,
        [In] NativeApplicationInfo[] whitelistedApps,
        [In] int whitelistedAppCount);

    [DllImport("Resources\\x32\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_SplitEnable",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int SplitEnable32 (
        [In] SafeFileHandle handle,
        [In] ref NativeAdapterAddress mainAddress,
        [In] ref NativeAdapterAddress vpnAddress,
        [In] bool splitForApps,
        [In] NativeApplicationInfo[] splitApps,
        [In] int splitAppCount,
        [In] NativeApplicationInfo[] whitelistedApps,
        [In] int whitelistedAppCount);

    /// <summary>
    /// Because SetLastError is true, Marshal.GetLastWin32Error holds this call's error immediately
    /// after it returns.
    /// </summary>
    [DllImport("Resources\\x64\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_SplitDisable",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int SplitDisable (
        [In] SafeFileHandle handle);
    [DllImport("Resources\\x32\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_SplitDisable",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int SplitDisable32 (
        [In] SafeFileHandle handle);

    /// <summary>
    /// The three group transaction calls take only the handle; ISplitTunnelDriverMethods exposes
    /// them as BeginTransaction, CommitTransaction and AbortTransaction.
    /// </summary>
    [DllImport("Resources\\x64\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_GroupBeginTransaction",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int BeginTransaction (
        [In] SafeFileHandle handle
        );

    [DllImport("Resources\\x32\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_GroupBeginTransaction",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int BeginTransaction32 (
        [In] SafeFileHandle handle
        );

    [DllImport("Resources\\x64\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_GroupCommitTransaction",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int CommitTransaction (
        [In] SafeFileHandle handle
        );

    [DllImport("Resources\\x32\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_GroupCommitTransaction",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int CommitTransaction32 (
        [In] SafeFileHandle handle
        );

    [DllImport("Resources\\x64\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_GroupAbortTransaction",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int AbortTransaction (
        [In] SafeFileHandle handle
        );

    [DllImport("Resources\\x32\\CalvelixBypasserControl.dll", EntryPoint = "NDivert_GroupAbortTransaction",
        CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int AbortTransaction32 (
        [In] SafeFileHandle handle
        );
}

/// <summary>
/// Pair of ints that uses the default sequential layout for structs, so Start and End sit as two
/// consecutive 32-bit fields in that order.
/// </summary>
internal struct SplitRange
{
    public int Start;
    public int End;
}
