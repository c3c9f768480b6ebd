/*
 * Lists routes, moves DHCP option 121 routes to a VPN adapter while skipping the given IPs, or
 * removes those routes.
 */
using System.Net;

namespace Calvelix.Service.Firewall;

public interface IRouteManager
{
    Task<List<Route>> GetRoutes();
    Task RedirectDhcpOption121RoutesToVpnInterface(IPAddress vpnIpAddress, IEnumerable<IPAddress> ipsToExclude, int adapterIndex, CancellationToken token = default);
    Task RemoveDhcpOption121Routes();
}
