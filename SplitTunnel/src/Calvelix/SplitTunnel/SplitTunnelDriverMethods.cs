/*
 * Forwards each split tunnel operation to SplitTunnelDriverNative, choosing the 32-bit entry point
 * when the process is not 64-bit and the default one otherwise. Each method returns the driver's
 * result code unchanged, leaving the checking to callers such as SplitTunnel through
 * DriverCallChecker. EnableSplit also converts the address and application models into their
 * native structs and arrays before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Models;

namespace Calvelix.SplitTunnel;

/// <summary>
/// A class containing methods for using split tunnel driver
/// </summary>
public class SplitTunnelDriverMethods : ISplitTunnelDriverMethods
{
    private const string SvchostExe = @"C:\Windows\System32\svchost.exe";

    private const string SvchostExeArguments = "-k NetworkService -p";

    /// <summary>
    /// The handle is passed by ref so the native call can fill it in, and the caller keeps using
    /// that updated handle for the transaction calls that follow.
    /// </summary>
    public int AcquireDriver(ref SafeFileHandle handle)
    {
        if (!Environment.Is64BitProcess)
        {
            return SplitTunnelDriverNative.AcquireDriver32(ref handle);
        }

        return SplitTunnelDriverNative.AcquireDriver(ref handle);
    }

    public int ReleaseDriver(ref SafeFileHandle handle)
    {
        if (!Environment.Is64BitProcess)
        {
            return SplitTunnelDriverNative.ReleaseDriver32(ref handle);
        }

        return SplitTunnelDriverNative.ReleaseDriver(ref handle);
    }

    public int EnableSplit(SafeFileHandle handle, AdapterIpAddress mainIp, AdapterIpAddress vpnIp, bool splitForApps,
        IEnumerable<ApplicationInfo> splitApps, IEnumerable<ApplicationInfo> whitelistedApps)
    {
        // When splitForApps is false the svchost entry with its arguments is appended. Append
        // builds a new sequence, so the caller's list is unchanged. For example, two split apps in
        // reverse mode become three native entries.
        splitApps = splitForApps ? splitApps : splitApps.Append(new ApplicationInfo(path: SvchostExe, arguments: SvchostExeArguments));
        // ToArray enumerates any deferred query here, so the ApplicationInfo objects from Program
        // are created at this point; each array's length is passed beside it to the native call.
        var splitAppsArray = splitApps.Select(app => app.ToNative()).ToArray();
        var whitelistedAppsArray = whitelistedApps.Select(app => app.ToNative()).ToArray();
        // Address text that does not parse becomes 0 in the native struct, as happens with the
        // empty IPv6 strings Program supplies.
        var mainAdapter = mainIp.ToNative();
        var vpnAdapter = vpnIp.ToNative();
        if (!Environment.Is64BitProcess) 
        { 
            return SplitTunnelDriverNative.SplitEnable32(
                    handle,
                    ref mainAdapter,
                    ref vpnAdapter,
                    splitForApps,
                    splitAppsArray,
                    splitAppsArray.Length,
                    whitelistedAppsArray,
                    whitelistedAppsArray.Length); 
        }

        return SplitTunnelDriverNative.SplitEnable(
                handle,
                ref mainAdapter,
                ref vpnAdapter,
                splitForApps,
                splitAppsArray,
                splitAppsArray.Length,
                whitelistedAppsArray,
                whitelistedAppsArray.Length);
    }

    public int DisableSplit(SafeFileHandle handle)
    {
        if (!Environment.Is64BitProcess)
        {
            return SplitTunnelDriverNative.SplitDisable32(handle);
        }

        return SplitTunnelDriverNative.SplitDisable(handle);
    }

    public int BeginTransaction(SafeFileHandle handle)
    {
        if (!Environment.Is64BitProcess)
        {
            return SplitTunnelDriverNative.BeginTransaction32(handle);
        }

        return SplitTunnelDriverNative.BeginTransaction(handle);
    }
    public int CommitTransaction(SafeFileHandle handle)
    {
        if (!Environment.Is64BitProcess)
        {
            return SplitTunnelDriverNative.CommitTransaction32(handle);
        }
        return SplitTunnelDriverNative.CommitTransaction(handle);
    }

    public int AbortTransaction(SafeFileHandle handle)
    {
        if (!Environment.Is64BitProcess)
        {
            return SplitTunnelDriverNative.AbortTransaction32(handle);
        }

        return SplitTunnelDriverNative.AbortTransaction(handle);
    }
}
