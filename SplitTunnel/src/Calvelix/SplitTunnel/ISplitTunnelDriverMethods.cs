/*
 * Driver-level contract that mirrors the native entry points one to one, without their 32/64-bit
 * pairs, and reports each outcome as an int status. The driver handle comes from AcquireDriver and
 * is then passed to the other methods.
 */
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Models;
using System.Collections.Generic;

namespace Calvelix.SplitTunnel
{
    public interface ISplitTunnelDriverMethods
    {
        int AcquireDriver(ref SafeFileHandle handle);
        int ReleaseDriver(ref SafeFileHandle handle);
        /// <summary>
        /// Takes sequences, while the native call needs arrays plus element counts, so an
        /// implementation has to materialize each list and count it before calling.
        /// </summary>
        int EnableSplit(SafeFileHandle handle, AdapterIpAddress mainIp, AdapterIpAddress vpnIp, bool splitForApps,
            IEnumerable<ApplicationInfo> splitApps, IEnumerable<ApplicationInfo> whitelistedApps);
        int DisableSplit(SafeFileHandle handle);
        int BeginTransaction(SafeFileHandle handle);
        int CommitTransaction(SafeFileHandle handle);
        int AbortTransaction(SafeFileHandle handle);
    }
}
