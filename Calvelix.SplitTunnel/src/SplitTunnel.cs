/*
 * Runs each split-tunnel operation as a driver transaction through an injected
 * ISplitTunnelDriverMethods. PerformFunctionOnDriver acquires a handle, begins a transaction, runs
 * the requested call and commits, and aborts and rethrows if the call or the commit fails. Every
 * driver result code passes through DriverResultHandler.HandleResultCode with that step's name.
 * The handle is released both on success and on any exception.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Models;
using Calvelix.SplitTunnel.Utilities;

namespace Calvelix.SplitTunnel;

public class SplitTunnel : ISplitTunnel
{
    private readonly ISplitTunnelDriverMethods _splitTunnelDriverMethods;

    public SplitTunnel(ISplitTunnelDriverMethods splitTunnelDriverMethods)
    {
        _splitTunnelDriverMethods = splitTunnelDriverMethods;
    }

    /// <summary>
    /// Start split tunnel
    /// </summary>
    /// <param name="mainAdapterIpAddress">Pre-vpn tunnel adapter</param>
    /// <param name="vpnTunnelAdapterIpAddress">Vpn tunnel adapter</param>
    /// <param name="isReverse">Split tunnel: true; Bypass vpn tunnel: false</param>
    /// <param name="splitApps">Apps you want to enable split tunnel</param>
    /// <param name="whitelistedApps">Apps you want to split tunnel anyway</param>
    public void EnableSplitTunneling(AdapterIpAddress mainAdapterIpAddress, AdapterIpAddress vpnTunnelAdapterIpAddress, bool isReverse, IEnumerable<ApplicationInfo> splitApps, IEnumerable<ApplicationInfo> whitelistedApps)
    {
        // The driver receives the negation of isReverse, so isReverse true reaches EnableSplit as
        // false, and false as true.
        PerformFunctionOnDriver(handle => _splitTunnelDriverMethods.EnableSplit(handle, mainAdapterIpAddress, vpnTunnelAdapterIpAddress, !isReverse, splitApps, whitelistedApps), "EnableSplit");
    }

    /// <summary>
    /// Disable split tunnel
    /// </summary>
    public void DisableSplitTunneling()
    {
        PerformFunctionOnDriver(_splitTunnelDriverMethods.DisableSplit, "DisableSplit");
    }

    internal void PerformFunctionOnDriver(Func<SafeFileHandle, int> action, string actionName)
    {
        // The handle starts empty and is filled by AcquireDriver through ref, so every later step
        // and the outer catch use the same variable.
        var handle = new SafeFileHandle();
        try
        {
            DriverResultHandler.HandleResultCode(() => _splitTunnelDriverMethods.AcquireDriver(ref handle), "AcquireDriver");
            DriverResultHandler.HandleResultCode(() => _splitTunnelDriverMethods.BeginTransaction(handle), "BeginTransaction");
            // Only failures after the transaction has begun are caught here, so a failed acquire
            // or begin never triggers an abort.
            try
            {
                DriverResultHandler.HandleResultCode(() => action(handle), actionName);
                DriverResultHandler.HandleResultCode(() => _splitTunnelDriverMethods.CommitTransaction(handle), "CommitTransaction");
            }
            catch (DriverResultCodeException exception)
            {
                DriverResultHandler.HandleResultCode(() => _splitTunnelDriverMethods.AbortTransaction(handle), "AbortTransaction");
                // The raw result code and driver method are carried over, so callers can still
                // tell which step failed.
                throw new DriverResultCodeException("Transaction was aborted: " + exception.Message, exception.RawResultCode, exception.DriverMethod);
            }
            catch (Exception ex)
            {
                DriverResultHandler.HandleResultCode(() => _splitTunnelDriverMethods.AbortTransaction(handle), "AbortTransaction");
                // Other exceptions are rewrapped as a plain Exception that carries only the
                // prefixed message.
                throw new Exception("Transaction was aborted: " + ex.Message);
            }
            DriverResultHandler.HandleResultCode(() => _splitTunnelDriverMethods.ReleaseDriver(ref handle), "ReleaseDriver");
        }
        catch (Exception ex2) when (ex2 is DriverResultCodeException || ex2 != null)
        {
            // The result code of this release is not checked, and the caught exception is rethrown
            // as is.
            _splitTunnelDriverMethods.ReleaseDriver(ref handle);
            throw;
        }
    }
}
