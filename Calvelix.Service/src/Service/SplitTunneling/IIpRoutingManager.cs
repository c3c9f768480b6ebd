/*
 * Adds routes for the given IPs through an IPv4 interface and gateway, and deletes routes without
 * arguments.
 */
namespace Calvelix.Service.SplitTunneling;

public interface IIpRoutingManager
{
    Task AddRoutes(string[] ips, int ipv4InterfaceIndex, string gatewayAddress);

    Task DeleteRoutes();
}
