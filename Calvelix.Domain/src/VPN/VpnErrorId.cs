/*
 * Snake_case string identifiers for VPN error kinds, kept apart from the VpnError enum. Four carry
 * a "wg_" prefix, for empty client or server keys, connection failure and infrastructure errors.
 * Because the values are plain strings, comparisons against them are exact and case-sensitive.
 */
namespace Calvelix.Domain.VPN
{
    public static class VpnErrorId
    {
        public const string SubscriptionNotValid = "subscription_not_valid";
        public const string ClientPrivateKeyEmpty = "wg_client_private_key_empty";
        public const string ServerPublicKeyEmpty = "wg_server_public_key_empty";
        public const string ConnectionFailed = "wg_connection_failed";
        public const string InfrastructureError = "wg_infrastructure_error";
        public const string NetshError = "netsh_error";
        public const string AuthorizationError = "authorization_error";
        public const string TimeoutError = "timeout_error";
        public const string Other = "other";
        public const string UndefinedProtocolError = "undefined_protocol_error";
    }
}
