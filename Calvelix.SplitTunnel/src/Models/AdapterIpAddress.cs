/*
 * Holds adapter IPv4 and IPv6 address strings and converts them on demand into the driver's
 * bind-address struct.
 */
using Calvelix.SplitTunnel.Utilities;

namespace Calvelix.SplitTunnel.Models;

using Native.Structs;

public class AdapterIpAddress
{

    public string Ipv4 { get; }

    public string Ipv6 { get; }

    public AdapterIpAddress(string ipv4, string ipv6)
    {
        Ipv4 = ipv4;
        Ipv6 = ipv6;
    }

    /// <summary>
    /// Strings that fail to parse become 0 in the struct instead of throwing, because
    /// IpAddressConverter returns 0 when parsing fails.
    /// </summary>
    internal NDivert_BindAddress Map()
    {
        var ipv4 = IpAddressConverter.Ipv4ToUint(Ipv4);
        var ipv6 = IpAddressConverter.Ipv6ToUlong(Ipv6);
        
        return new NDivert_BindAddress(ipv4, ipv6);
    }
}
