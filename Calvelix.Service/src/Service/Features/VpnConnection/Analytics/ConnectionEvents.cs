/*
 * Analytics event names for WireGuard key generation failures and failed connection attempts, kept
 * as constants.
 */
namespace Calvelix.Service.Features.VpnConnection.Analytics
{
    public static class ConnectionEvents
    {
        public const string FailedToGenerateWireguardKeys = "Vpn_Wireguard_FailedToGenerateWireguardKeys";

        public const string ConnectionAttemptFailed = "Vpn_Connection_AttemptFailed";
    }
}
