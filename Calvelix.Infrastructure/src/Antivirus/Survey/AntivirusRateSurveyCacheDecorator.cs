/*
 * Adds an in-memory cache in front of another rate-survey service. GetSurvey answers from a single
 * cache key while that entry lives; otherwise it fetches from the inner service and stores the
 * result for SurveyRefreshInterval. Rejecting and answering pass straight to the inner service and
 * leave the cache untouched.
 */
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Utilities.Cache;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public class AntivirusRateSurveyCacheDecorator : IAntivirusRateSurveyService
{
    /// <summary>
    /// A single key serves all callers, since the decorated service fetches only one survey.
    /// </summary>
    private const string CacheKey = "survey";

    private readonly IMemoryCache<AntivirusRateSurveyCacheDecorator> _memoryCache;
    private readonly IAntivirusRateSurveyService _innerService;
    private readonly AntivirusRateSurveyOptions _options;

    public AntivirusRateSurveyCacheDecorator(IAntivirusRateSurveyService innerService,
        IMemoryCache<AntivirusRateSurveyCacheDecorator> memoryCache,
        AntivirusRateSurveyOptions options)
    {
        _innerService = innerService;
        _memoryCache = memoryCache;
        _options = options;
    }

    public async Task<AntivirusSurvey?> GetSurvey()
    {
        if (_memoryCache.TryGetValue(CacheKey, out var value))
        {
            return (AntivirusSurvey)value;
        }

        var response = await _innerService.GetSurvey();

        // Set is called even when the inner service returns null.
        _memoryCache.Set(CacheKey, response, _options.SurveyRefreshInterval);

        return response;
    }

    public Task<bool> RejectSurvey(Guid surveyId)
    {
        return _innerService.RejectSurvey(surveyId);
    }

    public Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer)
    {
        return _innerService.SubmitAnswer(surveyId, questionId, answerId, answer);
    }
}
