/*
 * Shows a feedback toast for a named feature when that feature's feedback rule allows it,
 * recording the notification time first. The rule comes from IFeatureFeedbackRuleProvider. The
 * timestamp is stored in IFeatureFeedbackRepository using the UTC time from ITimeProvider, and the
 * toast of type T is shown through IToastNotificationService.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.FeatureFeedback.Models;
using Calvelix.FeatureFeedback.Providers;
using Calvelix.Infrastructure.Feedback;
using Calvelix.ToastNotifications;
using Calvelix.Utilities.Timing;

namespace Calvelix.FeatureFeedback.Notifiers;

public class FeatureToastNotificationService : IFeatureToastNotificationService
{
    private readonly IToastNotificationService _toastNotificationService;
    private readonly IFeatureFeedbackRepository _featureFeedbackRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly IFeatureFeedbackRuleProvider _featureFeedbackRuleProvider;

    public FeatureToastNotificationService(
        IToastNotificationService toastNotificationService,
        IFeatureFeedbackRepository featureFeedbackRepository,
        ITimeProvider timeProvider,
        IFeatureFeedbackRuleProvider featureFeedbackRuleProvider)
    {
        _toastNotificationService = toastNotificationService;
        _featureFeedbackRepository = featureFeedbackRepository;
        _featureFeedbackRuleProvider = featureFeedbackRuleProvider;
        _timeProvider = timeProvider;
    }

    public async Task ShowAntivirusFeatureFeedbackIfNeeded<T>(string feature)
        where T : ToastNotification
    {
        // A fresh FeedbackFeature is built from the name; when the provider has no registered key
        // equal to it, the provider returns a default interval rule instead.
        var feedbackRule = _featureFeedbackRuleProvider.GetRuleForFeature(new FeedbackFeature
        {
            Name = feature
        });

        if (!await feedbackRule.ShouldShow())
        {
            return;
        }

        // The timestamp is written before the toast is shown, so it is recorded even if showing
        // the toast then throws.
        await _featureFeedbackRepository.SetLastTimeNotifiedForFeedback(feature, _timeProvider.NowUtc());

        await _toastNotificationService.ShowInActive<T>();
    }
}
