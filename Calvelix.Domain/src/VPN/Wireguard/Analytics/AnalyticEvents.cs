/*
 * Constant analytics event names for WireGuard key generation and key posting failures, including
 * the self-heal and all-retries-failed cases.
 */
namespace Calvelix.Domain.VPN.Wireguard.Analytics;

public static class AnalyticEvents
{
    public const string FailedToGenerateWireguardKeys =
        "Vpn_Wireguard_FailedToGenerateWireguardKeys";

    public const string FailedToPostWireguardKeys =
        "Vpn_Wireguard_FailedToPostWireguardKeys";

    public const string FailedToPostWireguardKeysForSelfHeal =
        "Vpn_Wireguard_FailedToPostWireguardKeysForSelfHeal";

    /// <summary>
    /// This is a separate name from the single posting failure, so the final give-up is reported
    /// apart from each failed attempt.
    /// </summary>
    public const string AllRetriesFailedToPostWireguardKeys =
        "Vpn_Wireguard_AllRetriesFailedToPostWireguardKeys";
}
