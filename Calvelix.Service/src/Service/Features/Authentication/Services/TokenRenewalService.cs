/*
 * Renews the stored access token with the stored renew token, and lets only one renewal run at a
 * time. RefreshTokens reads the stored token, hands it to RenewToken and logs the first error if
 * renewal fails. Inside the lock, RenewToken reads the store again. If another caller has already
 * replaced the token and the new one is not yet due for refresh, it returns that token without a
 * network call. Otherwise it calls the token client under a retry policy, then saves the new pair
 * through the login service or publishes a renewal-failed event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Polly;
using Calvelix.API.Clients;
using Calvelix.API.Models;
using Calvelix.API.Options;
using Calvelix.API.Providers;
using Calvelix.API.Services;
using Calvelix.Messaging;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;
using ILogger = NLog.ILogger;

namespace Calvelix.Service.Features.Authentication.Services;

public class TokenRenewalService : ITokenRenewalService, ITokenRefresher
{
    private readonly ITokenClient _tokenClient;
    private readonly IAuthenticationDataRepository _authDataRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly IUserLoginService _userLoginService;
    private readonly ITokenRenewalEvaluator _tokenRenewalEvaluator;
    private readonly IAsyncPolicy _renewPolicy;
    private readonly TimeSpan _refreshInAdvancePeriod;
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Shared by every RenewToken call, so a second caller waits and then sees the tokens the first
    /// caller stored.
    /// </summary>
    private readonly AsyncLock _lock = new();

    public TokenRenewalService(
        ITokenClient tokenClient,
        IAuthenticationDataRepository authDataRepository,
        IEventAggregator eventAggregator,
        IUserLoginService userLoginService,
        ITokenRenewalEvaluator tokenRenewalEvaluator,
        RefreshTokenOptions refreshTokenOptions)
    {
        _tokenClient = tokenClient;
        _authDataRepository = authDataRepository;
        _eventAggregator = eventAggregator;
        _userLoginService = userLoginService;
        _tokenRenewalEvaluator = tokenRenewalEvaluator;
        _renewPolicy = CreateRenewPolicy(refreshTokenOptions);
        // Window the evaluator uses to decide a token is close enough to expiry to renew, e.g. an
        // option of 5 gives a five-minute lead.
        _refreshInAdvancePeriod = TimeSpan.FromMinutes(refreshTokenOptions.RefreshTokenInAdvancePeriodInMinutes);
    }

    public async Task RefreshTokens()
    {
        var authToken = await _authDataRepository.GetAuthToken();
        if (authToken is not null)
        {
            var result = await RenewToken(authToken);
            if (result.IsFailed)
            {
                _logger.Error($"Token renewal failed {result.Errors.FirstOrDefault()}");
            }
        }
    }

    public async Task<Result<string>> RenewToken(string currentAuthToken)
    {
        using var @_ = await _lock.LockAsync();
        try
        {
            var storedAuthToken = await _authDataRepository.GetAuthToken();
            // A stored token that differs from the caller's means a renewal has already happened.
            // If the two are equal, the code always renews.
            if (currentAuthToken != storedAuthToken &&
                !_tokenRenewalEvaluator.IsTokenRefreshRequired(storedAuthToken, _refreshInAdvancePeriod))
            {
                return storedAuthToken;
            }
            
            var renewToken = await _authDataRepository.GetRenewToken();

            _logger.Info($"Renewing token");
            var result = await RenewTokenWithRetries(renewToken);
            // On success both tokens are saved before the access token is returned. On failure
            // only the event is published and the stored tokens stay as they were.
            await result.OnSuccessAsync(UpdateLoginTokens)
                .OnFailureAsync(NotifyRenewalFailed);

            return result.Map(a => a.AccessToken);
        }
        catch (Exception e)
        {
            // Repository errors and the last exception left after retries are turned into a failed
            // result instead of reaching the caller.
            return Result.Fail(new ExceptionalError(e));
        }
    }

    private async Task<Result<TokenPair>> RenewTokenWithRetries(string renewToken)
    {
        return await _renewPolicy.ExecuteAsync(async () => await _tokenClient.GetRenewedAccessToken(renewToken));
    }

    private async Task UpdateLoginTokens(TokenPair tokenPair)
    {
        await _userLoginService.UpdateLoginTokens(tokenPair.AccessToken, tokenPair.RenewToken);
    }

    private async Task NotifyRenewalFailed()
    {
        await _eventAggregator.PublishAsync(new AuthTokenRenewalFailed());
    }

    private IAsyncPolicy CreateRenewPolicy(RefreshTokenOptions refreshTokenOptions)
    {
        var timeoutBetweenRetries = TimeSpan.FromMilliseconds(refreshTokenOptions.TokenHttpClientTimeoutBetweenRetriesInMilliseconds);
        
        // Only thrown exceptions are retried, and a failed Result that comes back without throwing
        // is not. A count of 3 with 500 ms allows up to four calls, with a fixed 500 ms wait
        // between them.
        return Policy.Handle<Exception>()
            .WaitAndRetryAsync(refreshTokenOptions.TokenHttpClientRetryCount, _ => timeoutBetweenRetries,
                (x, _, retryCount, _) => { _logger.Error(x, $"Failed to renew token, retry: {retryCount}."); });
    }
}
