/*
 * Asks the user why they gave negative feedback on a feature, using reasons from the injected
 * model and optional free-text details. Send takes the first selected reason, records an analytics
 * event and starts the submission without awaiting it. It then shows a thank-you toast and closes.
 * Closing through CloseAction records a separate closed event instead. CanSend depends on the
 * reasons' selection, which this class does not observe itself.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Analytics;
using Calvelix.API.Clients;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Dialogs.Feedback.Models;
using Calvelix.FeatureFeedback.Models;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Utilities;

namespace Calvelix.Dialogs.Feedback.ViewModels
{
    public class FeatureFeedbackDialogViewModel : DialogScreen
    {
        
        private readonly IToastNotificationService _toastNotificationService;
        private readonly IFeatureFeedbackClient _featureFeedbackClient;
        private readonly IFeatureRatingAnalytics _featureRatingAnalytics;
        private readonly FeatureFeedbackDialogModel _model;
        public FeatureFeedbackDialogViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ILegacyDialogManager dialogManager,
            ICultureController cultureController,
            IToastNotificationService toastNotificationService,
            IFeatureFeedbackClient featureFeedbackClient,
            IFeatureRatingAnalytics featureRatingAnalytics,
            FeatureFeedbackDialogModel model) : base(eventAggregator, analyticsController, dialogManager, cultureController)
        {
            _toastNotificationService = toastNotificationService;
            _featureFeedbackClient = featureFeedbackClient;
            _featureRatingAnalytics = featureRatingAnalytics;
            _model = model;
        }

        public FeatureTurnOffReasonModel[] Reasons => _model.Reasons;
        
        public string Details { get; set; }
        
        /// <summary>
        /// Returns false when no reason is selected or when the reasons array is empty.
        /// </summary>
        public bool CanSend => Reasons.Any(a => a.IsSelected);
        public Action CloseAction => async () =>
        {
            _featureRatingAnalytics.NegativeFeatureFeedbackClosed(_model.FeatureFeedbackAnalyticsEventAction);
            await TryCloseAsync();
        };

        /// <summary>
        /// The view must call this after each selection change, because the reason items'
        /// IsSelected changes do not refresh CanSend on their own.
        /// </summary>
        public void OnSelectedReasonUpdated()
        {
            NotifyOfPropertyChange(nameof(CanSend));
        }
        
        public async Task Send()
        {
            // Only the first selected reason is sent, even when several are selected.
            var selectedReason = Reasons.FirstOrDefault(a => a.IsSelected)?.Reason ?? string.Empty; // It does not make sense to provide empty reason msg, but players who have no feedbackReasonSources provided from API, faced UI misalignment and were unable to close dialog. In order for them to provide a feedback and close a dialog, lets present empty reason
            _featureRatingAnalytics.NegativeFeatureFeedbackSelected(_model.FeatureFeedbackAnalyticsEventAction ,selectedReason, Details);
            // The submission is not awaited, so its failures do not delay or stop the toast and
            // close that follow.
            _featureFeedbackClient.SendNegativeFeatureFeedback(_model.Feature, selectedReason, Details).Forget();

            // The toast is awaited before the dialog closes.
            await _toastNotificationService.ShowInActive<ThankYouNotificationViewModel>();
            
            await TryCloseAsync();
        }
    }
}
