/*
 * VPN protocols with explicit, non-contiguous values; 1 and 4 are unused, so keep these numbers
 * when editing.
 */
namespace Calvelix.Domain.VPN;

public enum VpnProtocol
{
    Automatic = 0,
    OpenVpnTcp = 2,
    OpenVpnUdp = 3,
    WireGuard = 5
}
