/*
 * Exposes enable and disable operations in which each driver call runs inside a driver
 * transaction. ExecuteWithTransaction acquires a handle, begins, runs the given call, commits and
 * releases, in that order. DriverCallChecker turns any non-zero code into an exception, failures
 * after BEGIN trigger ABORT, and the outer handler releases the handle before rethrowing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Models;
using Calvelix.SplitTunnel.Utilities;

namespace Calvelix.SplitTunnel;

/// <summary>
/// Encapsulation of <see cref="SplitTunnelDriverMethods"/> into a more modern approach
/// </summary>
public class SplitTunnel : ISplitTunnel
{
    private readonly ISplitTunnelDriverMethods _splitTunnelDriverMethods;

    /// <summary>
    /// Initializes new instance of <see cref="SplitTunnel"/>
    /// </summary>
    public SplitTunnel(ISplitTunnelDriverMethods splitTunnelDriverMethods)
    {
        _splitTunnelDriverMethods = splitTunnelDriverMethods;
    }

    /// <inheritdoc />
    public void EnableSplitTunneling(
        AdapterIpAddress mainAdapterIpAddress,
        AdapterIpAddress vpnTunnelAdapterIpAddress,
        bool isReverse,
        IEnumerable<ApplicationInfo> splitApps,
        IEnumerable<ApplicationInfo> whitelistedApps)
    {
        // isReverse is inverted into splitForApps, so reverse mode passes false, which makes
        // EnableSplit add the svchost entry to the split list.
        ExecuteWithTransaction(
            handle => _splitTunnelDriverMethods.EnableSplit(handle, mainAdapterIpAddress, vpnTunnelAdapterIpAddress, !isReverse,
                splitApps, whitelistedApps),
            nameof(SplitTunnelDriverMethods.EnableSplit));
    }

    /// <inheritdoc />
    public void DisableSplitTunneling()
    {
        ExecuteWithTransaction(_splitTunnelDriverMethods.DisableSplit, nameof(SplitTunnelDriverMethods.DisableSplit));
    }

    internal void ExecuteWithTransaction(Func<SafeFileHandle, int> itemToPerformOn, string actionName)
    {
        // fileHandle is a captured local, so the handle that AcquireDriver writes through ref is
        // the same one every later lambda reads.
        var fileHandle = new SafeFileHandle();
        try
        {
            DriverCallChecker.ExecuteChecked(
                () => _splitTunnelDriverMethods.AcquireDriver(ref fileHandle),
                message: "An error occurred trying to acquire a driver.");
            DriverCallChecker.ExecuteChecked(
                () => _splitTunnelDriverMethods.BeginTransaction(fileHandle),
                message: "An error occurred trying to perform the BEGIN-TRANSACTION.");
            try
            {
                DriverCallChecker.ExecuteChecked(
                    () => itemToPerformOn(fileHandle),
                    message: actionName);
                DriverCallChecker.ExecuteChecked(
                    () => _splitTunnelDriverMethods.CommitTransaction(fileHandle),
                    message: "An error occurred trying to perform the COMMIT-TRANSACTION.");
            }
            catch (DriverResultCodeException e)
            {
                // If ABORT itself fails, its exception replaces the original one and goes straight
                // to the outer handler.
                DriverCallChecker.ExecuteChecked(
                    () => _splitTunnelDriverMethods.AbortTransaction(fileHandle),
                    message: "An error occurred trying to perform the ABORT-TRANSACTION.");
                // Example: EnableSplit returns 5, so ExecuteChecked throws with "EnableSplit
                // Driver returned code of 5"; after the abort, this rethrows with that text
                // prefixed, raw code 5 and DriverMethod "EnableSplit". A failed COMMIT also lands
                // here and is followed by an abort.
                throw new DriverResultCodeException($"Operation has failed with inner exception: {e.Message}",
                    e.RawResultCode, e.DriverMethod);
            }
            catch (Exception e)
            {
                DriverCallChecker.ExecuteChecked(
                    () => _splitTunnelDriverMethods.AbortTransaction(fileHandle),
                    message: "An error occurred trying to perform the ABORT-TRANSACTION.");
                throw new Exception($"Operation has failed with inner exception: {e.Message}");
            }

            DriverCallChecker.ExecuteChecked(
                () => _splitTunnelDriverMethods.ReleaseDriver(ref fileHandle),
                message: "An error occurred trying to release a driver.");
        }
        catch (Exception e) when (e is DriverResultCodeException or { })
        {
            // Matches any exception from the acquire step onward, including a failed acquire; the
            // release result is not checked, and the caught exception is rethrown.
            _splitTunnelDriverMethods.ReleaseDriver(ref fileHandle);
            throw;
        }
    }
}
