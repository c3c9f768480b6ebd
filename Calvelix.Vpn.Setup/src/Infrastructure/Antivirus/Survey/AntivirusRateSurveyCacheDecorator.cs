/*
 * Caches the survey from an inner IAntivirusRateSurveyService in memory for the configured
 * SurveyRefreshInterval. Reject and submit calls pass straight through to the inner service.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Utilities.Cache;

namespace Calvelix.Infrastructure.Antivirus.Survey
{
    public class AntivirusRateSurveyCacheDecorator : IAntivirusRateSurveyService
    {
        private readonly IMemoryCache<AntivirusRateSurveyCacheDecorator> _cache;
        private readonly AntivirusRateSurveyOptions _options;
        private readonly IAntivirusRateSurveyService _service;

        public AntivirusRateSurveyCacheDecorator(IAntivirusRateSurveyService innerService, IMemoryCache<AntivirusRateSurveyCacheDecorator> memoryCache, AntivirusRateSurveyOptions options)
        {
            _service = innerService;
            _cache = memoryCache;
            _options = options;
        }

        public async Task<AntivirusSurvey> GetSurvey()
        {
            // A single fixed key means one cached survey is shared by all callers.
            const string key = "SurveyContract";
            
            if (_cache.TryGetValue(key, out object cachedValue))
                return (AntivirusSurvey)cachedValue;
            
            // Two callers that miss at the same time both call the inner service, and both store a
            // result.
            var value = await _service.GetSurvey();
            _cache.Set(key, value, _options.SurveyRefreshInterval);
            
            return value;
        }

        /// <summary>
        /// Rejecting or answering does not evict the cached survey, so GetSurvey can keep returning
        /// it until the interval ends.
        /// </summary>
        public Task<bool> RejectSurvey(Guid surveyId)
        {
            return _service.RejectSurvey(surveyId);
        }
        
        public Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer)
        {
            return _service.SubmitAnswer(surveyId, questionId, answerId, answer);
        }
    }
}
