/*
 * Public contract for switching split tunneling and VPN adapter rebinding on and off, in
 * enable/disable pairs that return nothing, so a caller learns of failure only through exceptions.
 */
using Calvelix.SplitTunnel.Models;

namespace Calvelix.SplitTunnel;

public interface ISharkDivert
{
    void EnableSplitTunneling(
        AdapterIpAddress mainAdapterIpAddress,
        AdapterIpAddress vpnTunnelAdapterIpAddress,
        bool isReverse,
        IEnumerable<ApplicationInfo> splitApps,
        IEnumerable<ApplicationInfo> whitelistedApps);
    
    void DisableSplitTunneling();

    void EnableVpnAdapterRebind(
        AdapterIpAddress vpnTunnelAdapterIpAddress,
        IEnumerable<ApplicationInfo> whitelistedApps,
        IEnumerable<SharkDivertIpAddress> whitelistedIps);
    
    void DisableVpnAdapterRebind();
}
