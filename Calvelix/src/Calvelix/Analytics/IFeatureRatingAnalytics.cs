/*
 * Reports feedback events per feature string; only a negative selection also carries a reason and
 * message.
 */
namespace Calvelix.Analytics;

public interface IFeatureRatingAnalytics
{
    void FeatureFeedbackNotificationDisplayed(string feature);

    void PositiveFeatureFeedbackSelected(string feature);

    void NegativeFeatureFeedbackSelected(string feature, string reason, string message);

    void NegativeFeatureFeedbackClosed(string feature);
}
