using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models;

/// <summary>
/// Which ports and the default domain were seen blocked at a session's start or end.
/// </summary>
public class RestrictedStateAnalytics
{
    [JsonProperty("default_domain_blocked")]
    public bool IsDefaultDomainBlocked { get; set; }

    [JsonProperty("wireguard_port_blocked")]
    public bool IsWireGuardPortBlocked { get; set; }

    [JsonProperty("openvpn_tcp_port_blocked")]
    public bool IsOpenVpnTcpPortBlocked { get; set; }

    [JsonProperty("openvpn_udp_port_blocked")]
    public bool IsOpenVpnUdpPortBlocked { get; set; }

    [JsonProperty("port_443_blocked")]
    public bool Is443PortBlocked { get; set; }

    [JsonProperty("port_80_blocked")]
    public bool Is80PortBlocked { get; set; }
}
