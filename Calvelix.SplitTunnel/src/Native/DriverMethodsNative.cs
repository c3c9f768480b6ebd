/*
 * Declares P/Invoke bindings to one native control library, with each entry point bound twice:
 * once to the copy under the x64 resource folder and once to the arm64 copy. The caller must pick
 * the variant matching the process architecture. The runtime resolves a DllImport only on its
 * first call, so the unused variant never loads. The acquire call fills a handle that every other
 * call takes by value, and each call returns a 32-bit status.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Native.Structs;

namespace Calvelix.SplitTunnel.Native
{
    using int32_t = System.Int32;
    using DllHandle = SafeFileHandle;

    /// <summary>
    /// SetLastError is true throughout, so Marshal.GetLastWin32Error can be read right after a
    /// failing call, before any other interop call overwrites it.
    /// </summary>
    internal static class DriverMethodsNative
    {
        // FOR X64
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_AcquireDriver", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t AcquireDriver_x64(
            [In, Out] ref DllHandle handle);

        // FOR ARM64
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_AcquireDriver", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t AcquireDriver_arm64(
            [In, Out] ref DllHandle handle);

        // FOR X64
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_ReleaseDriver", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t ReleaseDriver_x64(
            [In, Out] ref DllHandle handle);

        // FOR ARM64
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_ReleaseDriver", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t ReleaseDriver_arm64(
            [In, Out] ref DllHandle handle);

        /// <summary>
        /// The two bind addresses go by ref, so the native side receives pointers to them.
        /// splitForApps uses the default bool marshaling, a 4-byte Win32 BOOL. Each array travels
        /// with a separate count, so the caller must keep the count equal to the array length;
        /// nothing here checks that they match.
        /// </summary>
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_SplitEnable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t EnableSplit_x64(
            [In] DllHandle handle,
            [In] ref NDivert_BindAddress mainIp,
            [In] ref NDivert_BindAddress vpnIp,
            [In] bool splitForApps,
            [In] NDivert_PathArgs[] splitApps,
            [In] int splitAppsCount,
            [In] NDivert_PathArgs[] whitelistApps,
            [In] int whitelistAppsCount);

        /// <summary>
        /// The arm64 twin of the x64 split-enable binding: same native entry point and parameter
        /// order, so both wrappers must change together if the signature changes.
        /// </summary>
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_SplitEnable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t EnableSplit_arm64(
            [In] DllHandle handle,
            [In] ref NDivert_BindAddress mainIp,
            [In] ref NDivert_BindAddress vpnIp,
            [In] bool splitForApps,
            [In] NDivert_PathArgs[] splitApps,
            [In] int splitAppsCount,
            [In] NDivert_PathArgs[] whitelistApps,
            [In] int whitelistAppsCount);

        /// <summary>
        /// SocketAddressInet is blittable, because the IPv6 address is a fixed inline buffer. The
        /// array therefore marshals as one contiguous block of 28-byte elements: the IPv6 form has
        /// 2 + 2 + 4 + 16 + 4 = 28 bytes, which covers the 8-byte IPv4 form laid over it.
        /// </summary>
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_VpnAdapterRebindEnable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t EnableVpnAdapterRebind_x64(
            [In]DllHandle handle,
            [In] ref NDivert_BindAddress vpnIp,
            [In] NDivert_PathArgs[] whitelistApps,
            [In] int whitelistAppsCount,
            [In] SocketAddressInet[] whitelistedAddresses,
            [In] int whitelistedAddressesCount);

        /// <summary>
        /// The arm64 twin of the rebind-enable binding. whitelistedAddressesCount must not exceed
        /// the array length passed here.
        /// </summary>
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_VpnAdapterRebindEnable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t EnableVpnAdapterRebind_arm64(
            [In] DllHandle handle,
            [In] ref NDivert_BindAddress vpnIp,
            [In] NDivert_PathArgs[] whitelistApps,
            [In] int whitelistAppsCount,
            [In] SocketAddressInet[] whitelistedAddresses,
            [In] int whitelistedAddressesCount);

        /// <summary>
        /// Takes only the handle, so whatever it turns off is state the native side keeps behind
        /// that handle.
        /// </summary>
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_SplitDisable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t DisableSplit_x64(
            [In] DllHandle handle);

        /// <summary>
        /// Same entry point as the x64 disable binding above, loaded from the arm64 library.
        /// </summary>
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_SplitDisable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t DisableSplit_arm64(
            [In] DllHandle handle);

        /// <summary>
        /// Like the split-disable call, this acts on state held behind the acquired handle.
        /// </summary>
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_VpnAdapterRebindDisable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t DisableVpnAdapterRebind_x64(
            [In]DllHandle handle);

        /// <summary>
        /// The arm64 twin of the rebind-disable binding.
        /// </summary>
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_VpnAdapterRebindDisable", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t DisableVpnAdapterRebind_arm64(
            [In] DllHandle handle);

        /// <summary>
        /// This and the following commit and abort bindings take only the handle, so any grouped
        /// state lives in the native library.
        /// </summary>
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_GroupBeginTransaction", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t BeginTransaction_x64(
            [In] DllHandle handle);

        /// <summary>
        /// The arm64 twin of the begin-transaction binding.
        /// </summary>
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_GroupBeginTransaction", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t BeginTransaction_arm64(
            [In] DllHandle handle);

        /// <summary>
        /// The status it returns is raw; the caller interprets it.
        /// </summary>
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_GroupCommitTransaction", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t CommitTransaction_x64(
            [In] DllHandle handle);

        /// <summary>
        /// The arm64 twin of the commit binding.
        /// </summary>
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_GroupCommitTransaction", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t CommitTransaction_arm64(
            [In] DllHandle handle);

        /// <summary>
        /// Shares the handle-only signature of begin and commit.
        /// </summary>
        [DllImport("Resources\\x64\\SharkDivertControl.dll", EntryPoint = "NDivert_GroupAbortTransaction", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t AbortTransaction_x64(
            [In] DllHandle handle);

        /// <summary>
        /// The arm64 twin of the abort binding.
        /// </summary>
        [DllImport("Resources\\arm64\\SharkDivertControl.dll", EntryPoint = "NDivert_GroupAbortTransaction", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int32_t AbortTransaction_arm64(
            [In] DllHandle handle);
    }
}
