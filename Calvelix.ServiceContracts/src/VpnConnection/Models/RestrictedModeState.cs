namespace Calvelix.ServiceContracts.VpnConnection.Models;

/// <summary>
/// Represents the restricted mode state for the VPN connection.
/// </summary>
public record RestrictedModeState
{
    /// <summary>
    /// Whether the all the OpenVpn port alternatives are blocked on the VPN connection.
    /// </summary>
    public required bool IsAllOpenVpnPortAlternativesBlocked { get; init; }

    /// <summary>
    /// Whether the wireguard port is blocked on the VPN connection.
    /// </summary>
    public required bool IsWireGuardPortBlocked { get; init; }

    /// <summary>
    /// Whether the OpenVPN TCP port is blocked on the VPN connection.
    /// </summary>
    public required bool IsOpenVpnTcpPortBlocked { get; init; }

    /// <summary>
    /// Whether the OpenVPN UDP port is blocked on the VPN connection.
    /// </summary>
    public required bool IsOpenVpnUdpPortBlocked { get; init; }

    /// <summary>
    /// Whether the VPN connection is restricted in any way.
    /// </summary>
    public required bool IsRestricted { get; init; }
}
