/*
 * Turns a numeric VPN connection error and its protocol into a fixed text code for session
 * analytics, using one lookup table per protocol family.
 */
using Calvelix.Domain.VPN;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public static class VpnErrorCodeMapper
    {
        /// <summary>
        /// Both OpenVPN transports share one table. An unlisted protocol yields
        /// undefined_protocol_error and an unlisted code yields other, e.g. 6 gives timeout_error
        /// under OpenVPN_UDP but other under Wireguard.
        /// </summary>
        public static string MapToSessionConnectionErrorCode(int errorCode, VpnProtocol protocol) => 
            protocol switch
            {
                VpnProtocol.OpenVPN_TCP or VpnProtocol.OpenVPN_UDP =>
                    MapOpenVpnErrorCode(errorCode),
                VpnProtocol.Wireguard =>
                    MapWireguardErrorCode(errorCode),
                _ =>
                    "undefined_protocol_error"
            };

        private static string MapWireguardErrorCode(int errorCode) =>
            errorCode switch
            {
                401 => "subscription_not_valid",
                87714 => "wg_client_private_key_empty",
                87715 => "wg_server_public_key_empty",
                87716 => "wg_connection_failed",
                87720 => "wg_infrastructure_error",
                _ => "other"
            };

        private static string MapOpenVpnErrorCode(int errorCode) => 
            errorCode switch
            {
                1 => "netsh_error",
                2 => "authorization_error",
                6 => "timeout_error",
                _ => "other"
            };
    }
}
