/*
 * Maps the managed models to native structs and calls the driver export that matches the process
 * architecture. Each public method builds its arguments, then gives InvokeMethodByArchitecture one
 * lambda per export. Only the selected lambda runs, and its int status is returned unchanged.
 * Inputs are turned into arrays so their lengths can be passed as counts beside them.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Models;
using Calvelix.SplitTunnel.Native;
using Calvelix.SplitTunnel.Native.Structs;

namespace Calvelix.SplitTunnel;

public class SplitTunnelDriverMethods : ISplitTunnelDriverMethods
{
    /// <summary>
    /// EnableSplit appends this path and the arguments below to the split apps whenever
    /// splitForApps is false.
    /// </summary>
    private const string SvcHostExePath = @"C:\Windows\System32\svchost.exe";
    private const string SvcHostArguments = "-k NetworkService -p";

    public int AcquireDriver(ref SafeFileHandle handle)
    {
        // Lambdas cannot capture a ref parameter. The handle is therefore copied into a local,
        // passed by ref to the export, then copied back so the caller receives the driver's
        // handle.
        var localHandle = handle;
        var result = InvokeMethodByArchitecture(
            () => DriverMethodsNative.AcquireDriver_arm64(ref localHandle),
            () => DriverMethodsNative.AcquireDriver_x64(ref localHandle));
        handle = localHandle;
        return result;
    }

    public int ReleaseDriver(ref SafeFileHandle handle)
    {
        // Uses the same copy-in, copy-back pattern as AcquireDriver, for the same reason.
        var localHandle = handle;
        var result = InvokeMethodByArchitecture(
            () => DriverMethodsNative.ReleaseDriver_arm64(ref localHandle),
            () => DriverMethodsNative.ReleaseDriver_x64(ref localHandle));
        handle = localHandle;
        return result;
    }

    public int EnableSplit(
        SafeFileHandle handle,
        AdapterIpAddress mainIp,
        AdapterIpAddress vpnIp,
        bool splitForApps,
        IEnumerable<ApplicationInfo> splitApps,
        IEnumerable<ApplicationInfo> whitelistedApps)
    {
        // splitForApps is false when SharkDivert was called with isReverse true. Append leaves the
        // caller's sequence untouched and yields a new sequence with the extra entry last.
        if (!splitForApps)
        {
            splitApps = splitApps.Append(new ApplicationInfo(SvcHostExePath, SvcHostArguments));
        }

        // ToArray fixes each set, so each array and the Length count passed beside it agree. An
        // empty input gives a zero-length array and a count of 0.
        var mappedSplitApps = splitApps.Select(x => x.Map()).ToArray();
        var mappedWhitelistedApps = whitelistedApps.Select(x => x.Map()).ToArray();
        var mappedMainIp = mainIp.Map();
        var mappedVpnIp = vpnIp.Map();

        return InvokeMethodByArchitecture(
            () => DriverMethodsNative.EnableSplit_arm64(handle, ref mappedMainIp, ref mappedVpnIp, splitForApps, mappedSplitApps, mappedSplitApps.Length, mappedWhitelistedApps, mappedWhitelistedApps.Length),
            () => DriverMethodsNative.EnableSplit_x64(handle, ref mappedMainIp, ref mappedVpnIp, splitForApps, mappedSplitApps, mappedSplitApps.Length, mappedWhitelistedApps, mappedWhitelistedApps.Length));
    }

    public int DisableSplit(SafeFileHandle handle)
    {
        return InvokeMethodByArchitecture(
            () => DriverMethodsNative.DisableSplit_arm64(handle),
            () => DriverMethodsNative.DisableSplit_x64(handle));
    }

    public int EnableVpnAdapterRebind(
        SafeFileHandle handle,
        AdapterIpAddress vpnAdapterIp,
        IEnumerable<ApplicationInfo> whitelistedApps,
        IEnumerable<SharkDivertIpAddress> whitelistedIps)
    {
        var mappedWhitelistedApps = whitelistedApps.Select(x => x.Map()).ToArray();
        // Each SharkDivertIpAddress.Map throws ArgumentException for an array that is not 4 bytes.
        // This happens before any native call.
        var mappedWhitelistedIps = whitelistedIps.Select(x => x.Map()).ToArray();
        var mappedVpnIp = vpnAdapterIp.Map();

        return InvokeMethodByArchitecture(
            () => DriverMethodsNative.EnableVpnAdapterRebind_arm64(handle, ref mappedVpnIp, mappedWhitelistedApps, mappedWhitelistedApps.Length, mappedWhitelistedIps, mappedWhitelistedIps.Length),
            () => DriverMethodsNative.EnableVpnAdapterRebind_x64(handle, ref mappedVpnIp, mappedWhitelistedApps, mappedWhitelistedApps.Length, mappedWhitelistedIps, mappedWhitelistedIps.Length));
    }

    public int DisableVpnAdapterRebind(SafeFileHandle handle)
    {
        return InvokeMethodByArchitecture(
            () => DriverMethodsNative.DisableVpnAdapterRebind_arm64(handle),
            () => DriverMethodsNative.DisableVpnAdapterRebind_x64(handle));
    }

    public int BeginTransaction(SafeFileHandle handle)
    {
        return InvokeMethodByArchitecture(
            () => DriverMethodsNative.BeginTransaction_arm64(handle),
            () => DriverMethodsNative.BeginTransaction_x64(handle));
    }

    public int CommitTransaction(SafeFileHandle handle)
    {
        return InvokeMethodByArchitecture(
            () => DriverMethodsNative.CommitTransaction_arm64(handle),
            () => DriverMethodsNative.CommitTransaction_x64(handle));
    }

    public int AbortTransaction(SafeFileHandle handle)
    {
        return InvokeMethodByArchitecture(
            () => DriverMethodsNative.AbortTransaction_arm64(handle),
            () => DriverMethodsNative.AbortTransaction_x64(handle));
    }

    private int InvokeMethodByArchitecture(Func<int> arm64Func, Func<int> x64Func)
    {
        // ProcessArchitecture is the process's, not the machine's, so an x64 process on Arm64
        // calls the x64 export.
        var architecture = RuntimeInformation.ProcessArchitecture;
        // A process on any other architecture, X86 for example, matches neither case. It gets an
        // Exception naming the architecture, and no export is called.
        switch (architecture)
        {
            case Architecture.X64:
                return x64Func();
            case Architecture.Arm64:
                return arm64Func();
        }

        throw new Exception($"{architecture} not supported");
    }
}
