/*
 * Experiment identifier strings; each constant holds one experiment key, and every key begins with
 * "feature_".
 */
namespace Calvelix.Domain.Experiments
{
    public static class ExperimentIdentificators
    {
        public const string LinkAccountFeature = "feature_acc_link_multiple";
        public const string ConnectionRatingAfterDisconnectFeature = "feature_connection_rating";
        public const string AltNumberFeature = "feature_windows_alt_number";
    }
}
