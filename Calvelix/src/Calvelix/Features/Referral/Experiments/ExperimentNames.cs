/*
 * Holds the experiment name constant for referral exposure improvements.
 */
namespace Calvelix.Features.Referral.Experiments;

public class ExperimentNames
{
    public const string FeatureReferralImprovements = "feature_raf_exposure_improvements_windows";
}
