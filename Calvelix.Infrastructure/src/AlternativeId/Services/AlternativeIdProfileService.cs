/*
 * Keeps the user's alternative-ID profiles in step with the API: it fetches and maps profiles,
 * stores them through the repository, reads the first stored one, clears them, and asks the API to
 * generate a new alternative ID for an email. Each API call uses a token that cancels after the
 * configured default delay. A generated profile with no emails is returned as a failure even when
 * the API call succeeded.
 */
using NLog;

using Calvelix.API.AlternativeId;
using Calvelix.API.Options;
using Calvelix.Domain.AlternativeId.Contracts;
using Calvelix.Domain.AlternativeId.Models;
using Calvelix.Infrastructure.AlternativeId.Mappers;
using Calvelix.Infrastructure.AlternativeId.Storage;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.AlternativeId.Services
{
    public class AlternativeIdProfileService : IAlternativeIdProfileService
    {
        public AlternativeIdProfileService(IAlternativeIdApiClient alternativeIdApiClient, IAlternativeIdRepository alternativeIdRepository, ApiOptions apiOptions)
        {
            _alternativeIdApiClient = alternativeIdApiClient;
            _alternativeIdRepository = alternativeIdRepository;
            _apiOptions = apiOptions;
        }

        public async Task RefreshProfiles()
        {
            // On failure the errors are only logged and the stored profiles stay as they were;
            // only a successful result reaches the repository.
            var result = await FetchProfiles();

            result.OnFailure(errors => { _logger.Error(errors); });

            await result.OnSuccessAsync(_alternativeIdRepository.SaveAlternativeIdProfiles);
        }

        /// <summary>
        /// Public, so callers can get fresh profiles without saving them; on failure the API errors
        /// pass through unchanged.
        /// </summary>
        public async Task<FluentResults.Result<IEnumerable<AlternativeIdProfile>>> FetchProfiles()
        {
            var response = await _alternativeIdApiClient.GetAlternativeIdProfileResponseAsync(CreateCancellationToken());
            return response.Map(result => result.MapToAlternativeProfiles());
        }

        public async Task<AlternativeIdProfile?> GetProfileFromDb()
        {
            return (await _alternativeIdRepository.GetAlternativeIdProfiles())?.FirstOrDefault();
        }

        public async Task ClearProfiles()
        {
            // Saving an empty array clears storage; if profiles were stored, the repository's
            // change event fires with null.
            await _alternativeIdRepository.SaveAlternativeIdProfiles(Array.Empty<AlternativeIdProfile>());
        }

        public async Task<FluentResults.Result<AlternativeIdProfile>> GenerateAlternativeId(string userEmail)
        {
            var response = await _alternativeIdApiClient.PostToGenerateAlternativeId(userEmail, CreateCancellationToken());

            // Map turns the response into a profile, and Bind then runs the email check, so a
            // successful call can still end as a failed result.
            return response
                .Map(result => result.MapToAlternativeProfile())
                .Bind(result => CheckGeneratedAlternativeIdProfile(result));
        }

        private CancellationToken CreateCancellationToken() => new CancellationTokenSource(_apiOptions.DefaultCancellationTokenDelay).Token;

        /// <summary>
        /// A profile with zero emails gives the error below; one or more emails gives Ok with the
        /// same profile.
        /// </summary>
        private static FluentResults.Result<AlternativeIdProfile> CheckGeneratedAlternativeIdProfile(AlternativeIdProfile profile)
        {
            if (!profile.Emails.Any())
            {
                return FluentResults.Result.Fail(new FluentResults.Error("No AltEmails found after generating AlternativeIdProfile"));
            }

            return FluentResults.Result.Ok(profile);
        }

        private readonly IAlternativeIdApiClient _alternativeIdApiClient;
        private readonly IAlternativeIdRepository _alternativeIdRepository;
        private readonly ApiOptions _apiOptions;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
