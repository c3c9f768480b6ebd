using System;
using System.Threading.Tasks;
using Calvelix.FeatureFeedback.Models;
using Calvelix.Infrastructure.Feedback;
using Calvelix.Utilities.Timing;

namespace Calvelix.FeatureFeedback.Rules;

/// <summary>
/// Shows the prompt for a feature once the interval has passed since it was last shown for that
/// feature; a feature never shown before passes.
/// </summary>
public class IntervalPerFeatureRule : IFeatureFeedbackRule
{
    private readonly FeedbackFeature _feedbackFeature;
    private readonly TimeSpan _interval;
    private readonly IFeatureFeedbackRepository _featureFeedbackRepository;
    private readonly ITimeProvider _timeProvider;

    public IntervalPerFeatureRule(FeedbackFeature feedbackFeature, TimeSpan interval,
        IFeatureFeedbackRepository featureFeedbackRepository, ITimeProvider timeProvider)
    {
        _feedbackFeature = feedbackFeature;
        _interval = interval;
        _featureFeedbackRepository = featureFeedbackRepository;
        _timeProvider = timeProvider;
    }

    public async Task<bool> ShouldShow()
    {
        var lastTimeNotified = await _featureFeedbackRepository.GetLastTimeNotifiedForFeedback(_feedbackFeature.Name);
        return lastTimeNotified is null || lastTimeNotified.Value.Add(_interval) <= _timeProvider.NowUtc();
    }
}
