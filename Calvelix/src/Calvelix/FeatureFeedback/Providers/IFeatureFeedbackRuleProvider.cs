/*
 * Looks up the IFeatureFeedbackRule for a given FeedbackFeature.
 */
using Calvelix.FeatureFeedback.Models;
using Calvelix.FeatureFeedback.Rules;

namespace Calvelix.FeatureFeedback.Providers;

public interface IFeatureFeedbackRuleProvider
{
    IFeatureFeedbackRule GetRuleForFeature(FeedbackFeature feature);
}
