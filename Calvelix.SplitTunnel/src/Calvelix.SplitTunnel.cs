/*
 * Contract for switching split tunneling on, given two adapter addresses, a reverse flag and two
 * app lists, and off.
 */
using System.Collections.Generic;
using Calvelix.SplitTunnel.Models;

namespace Calvelix.SplitTunnel;

public interface ISplitTunnel
{
    void EnableSplitTunneling(AdapterIpAddress mainAdapterIpAddress, AdapterIpAddress vpnTunnelAdapterIpAddress, bool isReverse, IEnumerable<ApplicationInfo> splitApps, IEnumerable<ApplicationInfo> whitelistedApps);

    void DisableSplitTunneling();
}
