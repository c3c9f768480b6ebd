/*
 * Extension methods that turn a VPN protocol into the lowercase string used in analytics; an
 * unmapped enum value throws ArgumentOutOfRangeException, while the nullable overload returns an
 * empty string for null instead of throwing.
 */
using System;
using Calvelix.Domain.VPN;

namespace Calvelix.VPN.VpnSessionStatistics.Mappers
{
    public static class VpnProtocolMapper
    {
        public static string ToAnalyticsProtocol(this VpnProtocol protocol)
        {
            return protocol switch
            {
                VpnProtocol.Automatic => "auto",
                VpnProtocol.OpenVpnUdp => "openvpnudp",
                VpnProtocol.OpenVpnTcp => "openvpntcp",
                VpnProtocol.WireGuard => "wireguard",
                _ => throw new ArgumentOutOfRangeException(nameof(protocol), protocol, null)
            };
        }

        public static string ToAnalyticsProtocolOrEmpty(this VpnProtocol? protocol)
        {
            return protocol.HasValue
                ? protocol.Value.ToAnalyticsProtocol()
                : string.Empty;
        }
    }
}
