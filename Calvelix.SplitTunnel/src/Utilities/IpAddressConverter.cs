/*
 * Parses address strings into unsigned integers for the bind-address struct, returning 0 when
 * parsing fails.
 */
using System.Net;

namespace Calvelix.SplitTunnel.Utilities;

internal static class IpAddressConverter
{
    internal static uint Ipv4ToUint(string ipv4String)
    {
        return IPAddress.TryParse(ipv4String, out var ipAddress)
            ? BitConverter.ToUInt32(ipAddress.GetAddressBytes())
            : 0;
    }
    
    internal static ulong Ipv6ToUlong(string ipv6String)
    {
        return IPAddress.TryParse(ipv6String, out var ipAddress)
            ? BitConverter.ToUInt64(ipAddress.GetAddressBytes())
            : 0;
    }
}
