/*
 * Groups experiment key strings as constants, and every value starts with feature_. A class with
 * the same name lives in the VpnConnection.Experiments namespace, so a file that imports both
 * namespaces must qualify which one it means.
 */
namespace Calvelix.Service.Features.FeaturesAvailability;

public static class ExperimentNames
{
    /// <summary>
    /// The only key here without the _windows suffix; windows appears in the middle of the string
    /// instead.
    /// </summary>
    public const string FeatureWindowsSystemLogs = "feature_windows_system_logs";

    public const string FeatureWireguardAdapterDetectionTimeout = "feature_wg_adapter_timeout_increase_windows";

    public const string FeatureDnsResolverConfiguration = "feature_dns_resolver_configuration_windows";

    public const string FeatureReconnectingStateOnSelfHeal = "feature_reconnecting_state_on_selfheal_windows";

    public const string FeatureSelfHealOnNetworkAddressChanged = "feature_selfheal_on_networkaddresschanged_windows";

    public const string FeaturePostQuantumSecure = "feature_post_quantum_windows";

    public const string FeatureOpenVpnBlockOutsideDns = "feature_openvpn_block_outside_dns_windows";

    public const string FeatureWebContentBlocker = "feature_web_content_blocker_windows";

    public const string FeatureWebContentBlockerDnsCheckTimeout = "feature_web_content_blocker_dns_check_timeout_windows";
}
