/*
 * Event carrying the new IPv4 and IPv6 addresses. IPv6 may be omitted.
 */
namespace Calvelix.Domain.Network.Events;

public class NetworkChanged
{
    public NetworkChanged(string ipv4, string ipv6 = "")
    {
        IPv4 = ipv4;
        IPv6 = ipv6;
    }

    public string IPv4 { get; }

    public string IPv6 { get; }
}
