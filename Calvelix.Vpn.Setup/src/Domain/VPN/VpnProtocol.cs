/*
 * The explicit values skip 1 and 4, so casting those integers yields unnamed protocol values.
 */
namespace Calvelix.Domain.VPN
{
    public enum VpnProtocol
    {
        Automatic = 0,

        OpenVpnTcp = 2,

        OpenVpnUdp = 3,

        WireGuard = 5
    }
}
