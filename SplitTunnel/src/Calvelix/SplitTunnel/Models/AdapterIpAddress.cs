namespace Calvelix.SplitTunnel.Models;

/// <summary>
/// An object containing IP4 and IpV6 addresses of one adapter
/// </summary>
public class AdapterIpAddress
{
    /// <summary>
    /// Initializes <see cref="AdapterIpAddress"/>
    /// </summary>
    /// <param name="ipv4">IPV4 address</param>
    /// <param name="ipv6">IPV6 address</param>
    public AdapterIpAddress(string ipv4, string ipv6)
    {
        Ipv4 = ipv4;
        Ipv6 = ipv6;
    }

    /// <summary>
    /// An IPV4 address
    /// </summary>
    public string Ipv4 { get; }

    /// <summary>
    /// An IPV6 address
    /// </summary>
    public string Ipv6 { get; }

    /// <summary>
    /// The strings are parsed only here. An empty or invalid string becomes 0 instead of an error,
    /// so Program's empty IPv6 reaches the driver as 0.
    /// </summary>
    internal NativeAdapterAddress ToNative()
    {
        var ip4 = IpAddressParser.ParseIpv4(Ipv4);
        var ip6 = IpAddressParser.ParseIpv6(Ipv6);

        return new NativeAdapterAddress(ip4, ip6);
    }
}
