/*
 * Immutable input for a feature-feedback dialog; every property is required, so object
 * initializers must set all three.
 */
using Calvelix.FeatureFeedback.Models;

namespace Calvelix.Dialogs.Feedback.Models;

public record FeatureFeedbackDialogModel
{
    public required string Feature { get; init; }
    public required string FeatureFeedbackAnalyticsEventAction { get; init; }
    public required FeatureTurnOffReasonModel[] Reasons { get; init; }
}
