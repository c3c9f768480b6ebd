/*
 * Feature-feedback prompt for webcam protection, built on FeatureFeedbackViewModel, which receives
 * the scheduler, event aggregator and analytics controller. Loading the view records that the
 * prompt was shown. A Yes answer records positive feedback and sends it through the feedback
 * client, while a No answer opens the legacy feedback dialog with three fixed reasons. Analytics,
 * the client and the dialog model all name the feature with the same "WebcamProtection" string.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Clients;
using Calvelix.Analytics;
using Calvelix.Application.Languages;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Feedback.Models;
using Calvelix.Domain.Analytics;
using Calvelix.FeatureFeedback.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.FeatureFeedback.ViewModels;

namespace TelleRen.WebcamProtection.ViewModels
{
    public class WebcamProtectionFeedbackViewModel : FeatureFeedbackViewModel
    {
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IFeatureFeedbackClient _featureFeedbackClient;
        private readonly IFeatureRatingAnalytics _featureRatingAnalytics;

        public WebcamProtectionFeedbackViewModel(ILegacyDialogManager dialogManager,
                                                 IFeatureFeedbackClient featureFeedbackClient,
                                                 IFeatureRatingAnalytics featureRatingAnalytics,
                                                 IScheduler scheduler,
                                                 IEventAggregator eventAggregator,
                                                 IAnalyticsController analyticsController)
            : base(scheduler, eventAggregator, analyticsController)
        {
            _dialogManager = dialogManager;
            _featureFeedbackClient = featureFeedbackClient;
            _featureRatingAnalytics = featureRatingAnalytics;

            // Title is a get-only auto-property, so it can be assigned only in this constructor.
            Title = GetTranslation("Antivirus_WebcamProtectionFeedback_Text");
        }

        public override ITranslation Title { get; }

        protected override Task OnAnsweredYes()
        {
            _featureRatingAnalytics.PositiveFeatureFeedbackSelected("WebcamProtection");
            // The send is passed to Forget rather than awaited, so the method returns without
            // waiting for the request.
            _featureFeedbackClient.SendPositiveFeatureFeedback("WebcamProtection").Forget();
            return Task.CompletedTask;
        }

        protected override async Task OnAnsweredNo()
        {
            // A No answer finishes only when the task from the dialog call completes.
            await _dialogManager.LegacyShowFeatureFeedbackDialog(GetFeedbackDialogModel());
        }

        protected override void OnViewLoaded(object view)
        {
            _featureRatingAnalytics.FeatureFeedbackNotificationDisplayed("WebcamProtection");
        }

        private static FeatureFeedbackDialogModel GetFeedbackDialogModel()
        {
            // Builds a new model on each No answer. Each reason pairs a translation key with a
            // short identifier, and Feature and the analytics action use the same feature string.
            return new FeatureFeedbackDialogModel
            {
                Feature = "WebcamProtection",
                FeatureFeedbackAnalyticsEventAction = "WebcamProtection",
                Reasons = new[]
                {
                    new FeatureTurnOffReasonModel("Feedback_FeatureDialog_DoNotNeedFeatureOption", "DontNeedFeature"),
                    new FeatureTurnOffReasonModel("Feedback_FeatureDialog_DoesNotWorkAsExpectedOption", "DoesntWorkAsExpected"),
                    new FeatureTurnOffReasonModel("Feedback_FeatureDialog_DisruptsMyWorkflowOption", "DisruptsWorkflow")
                }
            };
        }
    }
}
