/*
 * Holds one experiment identifier as a literal snake_case string.
 */
namespace Calvelix.Domain.Experiments
{
    public static class ExperimentIdentificators
    {
        public const string LinkAccountFeature = "feature_acc_link_multiple";
    }
}
