/*
 * Holds the string keys of experiment and feature flags as compile-time constants, so each key is
 * spelled in one place.
 */
namespace Calvelix.Domain.Experiments;

public static class ExperimentNames
{
    /// <summary>
    /// Being const, each value is copied into any compiled code that reads it, so a changed string
    /// only takes effect where that code is rebuilt; renaming the member leaves the key unchanged.
    /// </summary>
    public const string FeatureLocalNet = "feature_local_net_windows";
    public const string FeatureExtendedAuthTimeout = "feature_windows_extended_auth_timeout";
    public const string FeatureForceObfuscated = "feature_force_obfuscated";
    public const string FeatureSyncDedicatedIp = "feature_sync_dedicated_ip";
    public const string FeatureWireguardAdapterDetectionTimeout = "feature_wg_adapter_timeout_increase_windows";
    public const string FeatureDefaultProtocol = "feature_default_protocol_windows";
    public const string FeatureVpnConnectionLoggedInIgnore = "feature_vpn_connection_logged_in_ignore_windows";
    public const string FeatureDisableNoBorders = "feature_disable_no_borders_windows";
    public const string FeatureUseOptimalLocationsV5Endpoint = "feature_use_optimal_locations_v5_endpoint_windows";
    public const string FeatureDnsResolverConfiguration = "feature_dns_resolver_configuration_windows";
    public const string FeatureSelfHealOnNetworkAddressChanged = "feature_selfheal_on_networkaddresschanged_windows";
    public const string FeaturePostQuantumSecure = "feature_post_quantum_windows";
    public const string FeatureEnablePublicBetaTesting = "feature_enable_public_beta_testing_windows";
    public const string FeatureWebContentBlocker = "feature_web_content_blocker_windows";

    /// <summary>
    /// From here the members end in Feature instead of starting with it, and this value and the
    /// next have no windows part.
    /// </summary>
    public const string LinkAccountFeature = "feature_acc_link_multiple";

    public const string ConnectionRatingAfterDisconnectFeature = "feature_connection_rating";
    
    public const string AltNumberFeature = "feature_windows_alt_number";
}
