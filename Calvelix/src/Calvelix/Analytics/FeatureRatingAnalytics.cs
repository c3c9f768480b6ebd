/*
 * Turns feature-rating actions into analytics events. Showing the feedback prompt becomes a dialog
 * event. A positive answer becomes a rating event with value 1, and a negative answer or a
 * dismissal becomes one with value 0.
 */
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
        _analyticsController.TriggerDialogEvent("FeatureRating", feature).Forget();
    }

    public void PositiveFeatureFeedbackSelected(string feature)
    {
        _analyticsController.TriggerFeatureRatingEvent(feature, eventValue: 1).Forget();
    }

    public void NegativeFeatureFeedbackSelected(string feature, string reason, string message)
    {
        // A non-empty message gets a "#" prefix so it stays apart from the reason in the label.
        // For example, reason "Slow" with message "lag" gives "Slow#lag", while a null or empty
        // message leaves only the reason.
        message = string.IsNullOrEmpty(message) ? message : $"#{message}";
        var label = $"{reason}{message}";
        _analyticsController.TriggerFeatureRatingEvent(feature, label, eventValue: 0).Forget();
    }

    public void NegativeFeatureFeedbackClosed(string feature)
    {
        _analyticsController.TriggerFeatureRatingEvent(feature, eventValue: 0).Forget();
    }
}
