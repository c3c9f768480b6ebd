/*
 * The single WireGuard port, 51820, kept as a compile-time const.
 */
namespace Calvelix.Service.Features.VpnConnection.Wireguard
{
    public static class WireguardPortConstants
    {
        public const int WireGuard = 51820;
    }
}
