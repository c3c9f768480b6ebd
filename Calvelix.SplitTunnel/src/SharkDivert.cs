/*
 * Implements the public API by running each driver call inside one acquire, transaction and
 * dispose cycle. Every API method hands PerformFunctionOnDriver a function of the handle. The
 * helper acquires a fresh handle, begins a transaction, runs the function and commits. It aborts
 * if the function or the commit fails.
 */
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Models;
using Calvelix.SplitTunnel.Utilities;

namespace Calvelix.SplitTunnel;

public class SharkDivert : ISharkDivert
{
    private readonly ISplitTunnelDriverMethods _splitTunnelDriverMethods;

    public SharkDivert(ISplitTunnelDriverMethods splitTunnelDriverMethods)
    {
        _splitTunnelDriverMethods = splitTunnelDriverMethods;
    }


    // API methods

    public void EnableSplitTunneling(
        AdapterIpAddress mainAdapterIpAddress,
        AdapterIpAddress vpnTunnelAdapterIpAddress,
        bool isReverse,
        IEnumerable<ApplicationInfo> splitApps,
        IEnumerable<ApplicationInfo> whitelistedApps)
    {
        // isReverse is inverted into the driver's splitForApps flag. When isReverse is true, the
        // driver layer also appends svchost to the split apps.
        PerformFunctionOnDriver(
            handle => _splitTunnelDriverMethods.EnableSplit(
                handle,
                mainAdapterIpAddress,
                vpnTunnelAdapterIpAddress,
                !isReverse,
                splitApps,
                whitelistedApps
            ),
            "EnableSplit");
    }

    public void DisableSplitTunneling()
    {
        PerformFunctionOnDriver(_splitTunnelDriverMethods.DisableSplit, "DisableSplit");
    }

    public void EnableVpnAdapterRebind(
        AdapterIpAddress vpnTunnelAdapterIpAddress,
        IEnumerable<ApplicationInfo> whitelistedApps,
        IEnumerable<SharkDivertIpAddress> whitelistedIps)
    {
        PerformFunctionOnDriver(
            handle => _splitTunnelDriverMethods.EnableVpnAdapterRebind(
                handle,
                vpnTunnelAdapterIpAddress,
                whitelistedApps,
                whitelistedIps
            ),
            "EnableVpnAdapterRebind");
    }

    public void DisableVpnAdapterRebind()
    {
        PerformFunctionOnDriver(_splitTunnelDriverMethods.DisableVpnAdapterRebind, "DisableVpnAdapterRebind");
    }


    // Helper methods

    internal void PerformFunctionOnDriver(Func<SafeFileHandle, int> func, string funcName)
    {
        // The handle starts invalid and AcquireDriver fills it through ref. The finally disposes
        // whatever it ends up holding, even when acquisition fails.
        var handle = new SafeFileHandle();
        try
        {
            // Failures here and in BeginTransaction sit outside the inner try, so they propagate
            // unwrapped and no abort is attempted.
            DriverResultHandler.HandleResultCode(
                () => _splitTunnelDriverMethods.AcquireDriver(ref handle),
                "AcquireDriver");
            
            DriverResultHandler.HandleResultCode(
                () => _splitTunnelDriverMethods.BeginTransaction(handle),
                "BeginTransaction");
            
            try
            {
                // Input mapping runs inside func, so a mapping exception also reaches the catches
                // below and triggers the abort.
                DriverResultHandler.HandleResultCode(() => func(handle), funcName);
                DriverResultHandler.HandleResultCode(
                    () => _splitTunnelDriverMethods.CommitTransaction(handle),
                    "CommitTransaction");
            }
            catch (DriverResultCodeException e)
            {
                // If the abort itself returns nonzero, its own exception replaces the original
                // error. Otherwise the rethrow keeps the raw code and the method name and prefixes
                // the message.
                DriverResultHandler.HandleResultCode(
                    () => _splitTunnelDriverMethods.AbortTransaction(handle),
                    "AbortTransaction");
                throw new DriverResultCodeException(
                    $"Transaction was aborted: {e.Message}",
                    e.RawResultCode,
                    e.DriverMethod);
            }
            catch (Exception e)
            {
                DriverResultHandler.HandleResultCode(
                    () => _splitTunnelDriverMethods.AbortTransaction(handle),
                    "AbortTransaction");
                // Errors that are not driver codes are rethrown as a plain Exception that carries
                // only the message. Examples are an ArgumentException from a bad IPv4 array or an
                // unsupported architecture.
                throw new Exception($"Transaction was aborted: {e.Message}");
            }
        }
        finally
        {
            handle.Dispose();
        }
    }
}
