/*
 * Public contract for turning split tunneling on and off, taking both adapter addresses, a reverse
 * flag and the split and whitelisted application lists.
 */
using Calvelix.SplitTunnel.Models;
using System.Collections.Generic;

namespace Calvelix.SplitTunnel
{
    public interface ISplitTunnel
    {
        void EnableSplitTunneling(AdapterIpAddress mainAdapterIpAddress, AdapterIpAddress vpnTunnelAdapterIpAddress, bool isReverse,
            IEnumerable<ApplicationInfo> splitApps, IEnumerable<ApplicationInfo> whitelistedApps);

        void DisableSplitTunneling();
    }
}
