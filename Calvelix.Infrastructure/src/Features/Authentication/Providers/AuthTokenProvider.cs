/*
 * Supplies an authentication token, using the copy held in settings storage and calling the
 * authentication client only when storage has none. GetAuthToken does the lookup and returns an
 * Option. GetAuthenticationToken unwraps that Option into a nullable string for callers of the
 * other token interface.
 */
namespace Calvelix.Infrastructure.Features.Authentication.Providers
{
    using global::System.Threading.Tasks;
    using Clients;
    using Domain.Settings;
    using FluentResults;
    using API.Providers;
    using Utilities;
    using Utilities.Functional;

    public class AuthTokenProvider : IAuthTokenProvider, ITokenProvider
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly ISettingsStorage _tokenStorage;
        private readonly IAuthenticationClient _authenticationClient;

        public AuthTokenProvider(ISettingsStorage tokenStorage, IAuthenticationClient authenticationClient)
        {
            _tokenStorage = tokenStorage;
            _authenticationClient = authenticationClient;
        }

        public async Task<Option<string>> GetAuthToken()
        {
            var cachedToken = await _tokenStorage.GetAuthToken();

            // A stored token ends the lookup here, so the service is contacted only when storage
            // holds no value.
            if (cachedToken.HasValue)
            {
                _logger.Info("Returning token from db cache");
                return cachedToken;
            }

            var tokenResult = await _authenticationClient.GetAuthToken();
            // Records whether the service call succeeded before its value is returned.
            LogTokenResultFromService(tokenResult);
            return Option<string>.Some(tokenResult.GetValueOrDefault());
        }

        public async Task<string?> GetAuthenticationToken()
        {
            var token = await GetAuthToken();

            return token.HasValue ? token.Value : null;
        }

        private static void LogTokenResultFromService(Result<string> tokenResult)
        {
            if (tokenResult.IsSuccess)
            {
                // Logs only whether the received value is null, not the token text.
                var valueInfo = tokenResult.Value == null ? "null" : "non empty";
                _logger.Info($"Succesfully received token from service, value: {valueInfo}");
            }
            else
            {
                _logger.Info("Failed to get token from service");
            }
        }
    }
}
