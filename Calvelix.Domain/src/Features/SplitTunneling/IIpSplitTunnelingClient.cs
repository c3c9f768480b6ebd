/*
 * Enables IP split tunneling for a set of domains, given an IPv4 interface index and a gateway
 * address, and disables it.
 */
namespace Calvelix.Domain.Features.SplitTunneling;

public interface IIpSplitTunnelingClient
{
    Task EnableIpSplitTunneling(string[] domains, int ipv4InterfaceIndex, string gatewayAddress);

    Task DisableIpSplitTunneling();
}
