/*
 * Holds the string key used to look up one feature flag.
 */
namespace Calvelix.API.FeatureAvailability;

public static class FeatureNames
{
    public const string DisableTokenRefreshInAdvanceFeature = "feature_disable_token_refresh_in_advance_windows";
}
