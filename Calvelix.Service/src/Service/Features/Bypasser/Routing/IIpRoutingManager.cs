/*
 * Adds routes for an IP list through an IPv4 interface index and a gateway, and deletes routes
 * with no arguments.
 */
namespace Calvelix.Service.Features.Bypasser.Routing
{
    public interface IIpRoutingManager
    {
        Task AddRoutes(string[] ips, int ipv4InterfaceIndex, string gatewayAddress);

        Task DeleteRoutes();
    }
}
