/*
 * Holds two experiment names as literal snake_case strings, not nameof values.
 */
namespace Calvelix.Domain.Experiments
{
    public static class ExperimentNames
    {
        public const string FeatureLanguagesRemoval = "feature_language_removal";
        public const string FeatureLocalNet = "feature_local_net_windows";
    }
}
