/*
 * Fetches the user's alternative-ID phone numbers from the API, maps them to domain models and
 * stores them through the repository; it can also clear them or read back the first stored one.
 * The repository holds the shared state, so a failed refresh only logs its errors and leaves the
 * saved numbers as they were. Each API call gets its own token that cancels after the configured
 * default delay.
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
    public class AlternativeIdPhoneNumberService : IAlternativeIdPhoneNumberService
    {
        public AlternativeIdPhoneNumberService(IAlternativeIdApiClient alternativeIdApiClient, IAlternativeIdRepository alternativeIdRepository, ApiOptions apiOptions)
        {
            _alternativeIdApiClient = alternativeIdApiClient;
            _alternativeIdRepository = alternativeIdRepository;
            _apiOptions = apiOptions;
        }

        public async Task RefreshPhoneNumbers()
        {
            // The inner await gets the API result; the chain maps the payload, logs the errors on
            // failure and passes the mapped numbers to the repository on success, and the outer
            // await waits for that save.
            await (await _alternativeIdApiClient.GetAlternativeIdPhoneNumberAsync(CreateCancellationToken()))
                .Map(response => response.MapToAlternativePhoneNumbers())
                .OnFailure(errors => { _logger.Error(errors); })
                .OnSuccessAsync(_alternativeIdRepository.SaveAlternativeIdPhoneNumbers);
        }

        public async Task ClearPhoneNumbers()
        {
            // An empty sequence clears the stored list; if numbers were stored, the repository's
            // change event fires with null, because FirstOrDefault of an empty list is null.
            await _alternativeIdRepository.SaveAlternativeIdPhoneNumbers(Enumerable.Empty<AlternativeIdPhoneNumber>());
        }

        public async Task<AlternativeIdPhoneNumber?> GetPhoneNumberFromDb()
        {
            // Only the first stored number is returned, or null when none is stored.
            return (await _alternativeIdRepository.GetAlternativeIdPhoneNumbers())?.FirstOrDefault();
        }
        /// <summary>
        /// Each call builds a new source, so every request gets its own token that cancels once
        /// DefaultCancellationTokenDelay has elapsed.
        /// </summary>
        private CancellationToken CreateCancellationToken() => new CancellationTokenSource(_apiOptions.DefaultCancellationTokenDelay).Token;

        private readonly IAlternativeIdApiClient _alternativeIdApiClient;
        private readonly IAlternativeIdRepository _alternativeIdRepository;
        private readonly ApiOptions _apiOptions;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
