using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Analytics;
using Calvelix.API.Clients;
using Calvelix.Application.Languages;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Feedback.Models;
using Calvelix.Domain.Analytics;
using Calvelix.FeatureFeedback.Models;
using Calvelix.FeatureFeedback.ViewModels;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.RealtimeProtection.ViewModels;

/// <summary>
/// Feedback prompt shown after real-time protection is switched off; a "yes" sends positive
/// feedback, a "no" opens a dialog asking why.
/// </summary>
public class RealtimeProtectionFeedbackViewModel : FeatureFeedbackViewModel
{
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IFeatureFeedbackClient _featureFeedbackClient;
    private readonly IFeatureRatingAnalytics _featureRatingAnalytics;

    public RealtimeProtectionFeedbackViewModel(
        ILegacyDialogManager dialogManager,
        IFeatureFeedbackClient featureFeedbackClient,
        IFeatureRatingAnalytics featureRatingAnalytics,
        IScheduler scheduler,
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController) : base(scheduler, eventAggregator, analyticsController)
    {
        _dialogManager = dialogManager;
        _featureFeedbackClient = featureFeedbackClient;
        _featureRatingAnalytics = featureRatingAnalytics;

        // Set once here; the getter-only property cannot change afterwards.
        Title = GetTranslation("Antivirus_RealtimeProtectionFeedback_Text");
    }

    public override ITranslation Title { get; }

    protected override Task OnAnsweredYes()
    {
        _featureRatingAnalytics.PositiveFeatureFeedbackSelected("RealtimeProtection");
        // Analytics are recorded first. The send is not awaited, so a slow or failing request does
        // not delay the answer.
        _featureFeedbackClient.SendPositiveFeatureFeedback("RealtimeProtection").Forget();

        return Task.CompletedTask;
    }

    protected override Task OnAnsweredNo()
    {
        // The dialog's task is returned, so the No answer completes only when that task does.
        return _dialogManager.LegacyShowFeatureFeedbackDialog(GetFeedbackDialogModel());
    }

    protected override void OnViewLoaded(object view)
    {
        // Fires on every view load, so each load counts as one display.
        _featureRatingAnalytics.FeatureFeedbackNotificationDisplayed("RealtimeProtection");
    }

    private static FeatureFeedbackDialogModel GetFeedbackDialogModel()
    {
        return new FeatureFeedbackDialogModel
        {
            Feature = "RealtimeProtection",
            FeatureFeedbackAnalyticsEventAction = "RealtimeProtection",
            Reasons = new[]
            {
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_SlowsDownMyComputer", "SlowsDownMyComputer"),
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_DisruptsMyWorkflowOption", "DisruptsMyWorkflow"),
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_DoesNotWorkAsExpectedOption", "DoesntWorkAsExpected"),
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_Other", "Other")
            }
        };
    }
}
