/*
 * A yes/no feedback prompt about the scheduled scan feature. ScheduledScansViewModel requests it
 * through the toast service right after a schedule is disabled. A "yes" answer records analytics
 * and sends positive feedback without waiting. A "no" answer opens the legacy feature feedback
 * dialog with a fixed list of reasons. The same "ScheduledScan" string is used as the feature name
 * in every analytics and client call.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Clients;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;
using Calvelix.FeatureFeedback.Models;
using Calvelix.Analytics;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Feedback.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.FeatureFeedback.ViewModels;

namespace TelleRen.Scheduler.ViewModels;

public class ScheduledScanFeedbackViewModel : FeatureFeedbackViewModel
{
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IFeatureFeedbackClient _featureFeedbackClient;
    private readonly IFeatureRatingAnalytics _featureRatingAnalytics;

    public ScheduledScanFeedbackViewModel(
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

        // Title is get-only, so it is set once here from the translation key and never changes for
        // this instance.
        Title = GetTranslation("Antivirus_ScheduledScanFeedback_Text");
    }

    public override ITranslation Title { get; }

    protected override Task OnAnsweredYes()
    {
        _featureRatingAnalytics.PositiveFeatureFeedbackSelected("ScheduledScan");
        // Forget() starts the send without awaiting it, so the answer completes at once and a slow
        // or failed request does not hold up the prompt.
        _featureFeedbackClient.SendPositiveFeatureFeedback("ScheduledScan").Forget();

        return Task.CompletedTask;
    }

    protected override Task OnAnsweredNo()
    {
        // Unlike the yes path, this returns the dialog's task, so the answer completes only when
        // the dialog call's task does.
        return _dialogManager.LegacyShowFeatureFeedbackDialog(GetFeedbackDialogModel());
    }

    protected override void OnViewLoaded(object view)
    {
        // Counts the prompt as displayed when its view loads, not when the view model is created.
        _featureRatingAnalytics.FeatureFeedbackNotificationDisplayed("ScheduledScan");
    }

    private static FeatureFeedbackDialogModel GetFeedbackDialogModel()
    {
        // Each reason pairs a translation key for the dialog text with the value used to identify
        // it in analytics, for example "Feedback_FeatureDialog_TakesTooLong" with "TakesTooLong".
        return new FeatureFeedbackDialogModel
        {
            Feature = "ScheduledScan",
            FeatureFeedbackAnalyticsEventAction = "ScheduledScan",
            Reasons = new[]
            {
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_TakesTooLong", "TakesTooLong"),
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_NeverFindsAnything", "NeverFindsAnything"),
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_SlowsDownMyComputer", "SlowsDownMyComputer"),
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_PreferToScanManually", "PreferToScanManually"),
                new FeatureTurnOffReasonModel("Feedback_FeatureDialog_Other", "Other")
            }
        };
    }
}
