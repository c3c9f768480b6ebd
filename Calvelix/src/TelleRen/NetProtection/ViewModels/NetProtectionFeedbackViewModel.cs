/*
 * Asks the user for feedback on web protection through the FeatureFeedbackViewModel base, filling
 * in its title and its yes and no answer hooks. A yes records a positive analytics event and sends
 * positive feedback to the feedback client. A no opens the legacy feature-feedback dialog with a
 * fixed list of reasons. Every call uses the same feature key, "WebProtection".
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Analytics;
using Calvelix.API.Clients;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Feedback.Models;
using Calvelix.Domain.Analytics;
using Calvelix.FeatureFeedback.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.FeatureFeedback.ViewModels;

namespace TelleRen.NetProtection.ViewModels;

public class NetProtectionFeedbackViewModel : FeatureFeedbackViewModel
{
	private readonly ILegacyDialogManager _dialogManager;
	private readonly IFeatureFeedbackClient _featureFeedbackClient;
	private readonly IFeatureRatingAnalytics _featureRatingAnalytics;

	public NetProtectionFeedbackViewModel(ILegacyDialogManager dialogManager, IFeatureFeedbackClient featureFeedbackClient, IFeatureRatingAnalytics featureRatingAnalytics, IScheduler scheduler, IEventAggregator eventAggregator, IAnalyticsController analyticsController)
		: base(scheduler, eventAggregator, analyticsController, null)
	{
		_dialogManager = dialogManager;
		_featureFeedbackClient = featureFeedbackClient;
		_featureRatingAnalytics = featureRatingAnalytics;
		// Title has no setter, so this constructor assignment is its only value.
		Title = GetTranslation("Antivirus_NetProtectionFeedback_Text", Array.Empty<object>());
	}

	public override ITranslation Title { get; }

	protected override Task OnAnsweredYes()
	{
		_featureRatingAnalytics.PositiveFeatureFeedbackSelected("WebProtection");
		// The send is started but not awaited, so this hook finishes without waiting for the
		// request.
		TaskExtension.Forget(_featureFeedbackClient.SendPositiveFeatureFeedback("WebProtection"));
		return Task.CompletedTask;
	}

	protected override async Task OnAnsweredNo()
	{
		// This hook's task completes only once the dialog call's task completes.
		await _dialogManager.LegacyShowFeatureFeedbackDialog(GetFeedbackDialogModel());
	}

	/// <summary>
	/// A new model is built on each no answer. Each reason pairs a translation key with a short
	/// identifier.
	/// </summary>
	private static FeatureFeedbackDialogModel GetFeedbackDialogModel()
	{
		return new FeatureFeedbackDialogModel
		{
			Feature = "WebProtection",
			FeatureFeedbackAnalyticsEventAction = "WebProtection",
			Reasons = new FeatureTurnOffReasonModel[4]
			{
				new FeatureTurnOffReasonModel("Feedback_FeatureDialog_DoesNotWorkAsExpectedOption", "DoesntWorkAsExpected"),
				new FeatureTurnOffReasonModel("Feedback_FeatureDialog_SlowsDownMyComputer", "SlowsDownDevice"),
				new FeatureTurnOffReasonModel("Feedback_FeatureDialog_NotSureWhatItDoes", "NotSureWhatItDoes"),
				new FeatureTurnOffReasonModel("Feedback_FeatureDialog_DoNotNeedFeatureOption", "DontNeedIt")
			}
		};
	}
}
