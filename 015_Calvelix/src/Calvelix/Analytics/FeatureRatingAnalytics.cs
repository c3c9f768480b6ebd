using Calvelix.Domain.Analytics;
using Calvelix.Utilities;

namespace Calvelix.Analytics;

public class FeatureRatingAnalytics : IFeatureRatingAnalytics
{
    private readonly IAnalyticsController _analyticsController;

    public FeatureRatingAnalytics(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public void FeatureFeedbackNotificationDisplayed(string feature)
    {
        _ = _analyticsController.TriggerDialogEvent("FeatureRating", feature).Forget();
    }

    public void PositiveFeatureFeedbackSelected(string feature)
    {
        _ = _analyticsController.TriggerFeatureRatingEvent(feature, count: 1).Forget();
    }

    public void NegativeFeatureFeedbackSelected(string feature, string reason, string message)
    {
        // A non-empty message gets a "#" prefix to separate it from the reason, e.g. reason "Slow"
        // and message "lag" give "Slow#lag"; an empty or null message leaves just the reason.
        message = string.IsNullOrEmpty(message) ? message : $"#{message}";
        var label = $"{reason}{message}";
        // Count 0 marks a negative rating and 1 a positive one.
        _ = _analyticsController.TriggerFeatureRatingEvent(feature, label, count: 0).Forget();
    }

    public void NegativeFeatureFeedbackClosed(string feature)
    {
        _ = _analyticsController.TriggerFeatureRatingEvent(feature, count: 0).Forget();
    }
}
