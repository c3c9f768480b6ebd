/*
 * Holds one experiment key; a class with the same name lives under FeaturesAvailability.
 */
namespace Calvelix.Service.Features.VpnConnection.Experiments;

public static class ExperimentNames
{
    public const string FeatureConnectionNetworkChecker = "feature_connection_network_checker_windows";
}
