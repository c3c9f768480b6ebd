/*
 * Caches a notification service API key and bearer token, and fetches both together from the
 * authorization client when the one asked for is empty or, for the token, expired. Fetches run one
 * at a time under an async lock and through a retry, timeout and fallback policy, so a failed
 * fetch yields null instead of an exception. A fetched pair replaces the cache only when both
 * values are non-empty. The token's expiry comes from its JWT ValidTo, converted to UTC.
 */
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Calvelix.API.Clients;
using Calvelix.API.NotificationCenter.Models;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using FluentResults;

namespace Calvelix.API.NotificationCenter.TokenProvider;

public class NotificationCenterAuthorizationInfoProvider : INotificationCenterAuthorizationInfoProvider
{
	private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
	private readonly IAuthorizationClient _authorizationClient;
	private readonly ITimeProvider _timeProvider;
	private readonly AsyncLock _asyncLock;
	private readonly JwtSecurityTokenHandler _tokenHandler;
	private readonly IAsyncPolicy<NotificationCenterAuthorizationInfo> _requestPolicy;

	/// <summary>
	/// Stays at DateTime.MinValue until a token parses, so a first token that cannot be parsed
	/// always counts as expired and causes a fetch on every call.
	/// </summary>
	private DateTime _authTokenExpirationDate;
	private string _apiKey = string.Empty;
	private string _authToken = string.Empty;
	
	public NotificationCenterAuthorizationInfoProvider(IAuthorizationClient authorizationClient, ITimeProvider timeProvider, 
		RefreshTokenOptions refreshTokenOptions, NotificationCenterApiOptions notificationCenterApiOptions)
	{
		_authorizationClient = authorizationClient;
		_timeProvider = timeProvider;
		_asyncLock = new AsyncLock();
		_tokenHandler = new JwtSecurityTokenHandler();
		_requestPolicy = BuildRequestPolicy(refreshTokenOptions, notificationCenterApiOptions);
	}

	public async Task<Result<string>> GetToken()
	{
		if (IsTokenValid(_authToken, _authTokenExpirationDate))
		{
			return Result.Ok(_authToken);
		}
		
		var authRefreshResult = await TryRefreshAuthorizationInfo();
		
		// On failure the cached token is not returned, and the Fail carries an empty message.
		return authRefreshResult ? Result.Ok(_authToken) : Result.Fail<string>(string.Empty);
	}

	public async Task<Result<string>> GetApiKey()
	{
		if (IsApiKeyValid(_apiKey))
		{
			return Result.Ok(_apiKey);
		}
		
		var authRefreshResult = await TryRefreshAuthorizationInfo();
		
		return authRefreshResult ? Result.Ok(_apiKey) : Result.Fail<string>(string.Empty);
	}

	public async Task<bool> TryRefreshAuthorizationInfo()
	{
		var notificationCenterAuthorizationInfo = await FetchAuthorizationInfo();

		if (!IsAuthInfoValid(notificationCenterAuthorizationInfo))
		{
			return false;
		}

		// Both values are non-empty here, because IsAuthInfoValid checked them above.
		if (!notificationCenterAuthorizationInfo.ApiKey.Equals(_apiKey, StringComparison.Ordinal))
		{
			_apiKey = notificationCenterAuthorizationInfo.ApiKey;
		}

		if (!notificationCenterAuthorizationInfo.AuthorizationToken.Equals(_authToken, StringComparison.Ordinal))
		{
			_authToken = notificationCenterAuthorizationInfo.AuthorizationToken;
			// When the new token cannot be parsed, the previous expiry date is kept.
			_authTokenExpirationDate = TryParseToken(notificationCenterAuthorizationInfo.AuthorizationToken, 
				out var token) ? token!.ValidTo.ToUniversalTime() : _authTokenExpirationDate;
		}
		
		return true;
	}

	private async Task<NotificationCenterAuthorizationInfo> FetchAuthorizationInfo()
	{
		// The lock covers only the fetch, not the cache checks before it, so callers that find the
		// cache stale at the same time each fetch in turn.
		using (await _asyncLock.LockAsync())
		{
			return await _requestPolicy
				.ExecuteAsync(_authorizationClient.GetNotificationCenterAuthorizationInfo, CancellationToken.None);
		}
	}

	private bool IsTokenValid(string token, DateTime tokenExpirationDate)
	{
		// The comparison is strict: with an expiry of 10:00 UTC and a current time of 10:00 UTC,
		// the result is false and the token gets refreshed.
		return !string.IsNullOrEmpty(token) && tokenExpirationDate > _timeProvider.NowUtc();
	}
	
	private static bool IsApiKeyValid(string apiKey)
	{
		return !string.IsNullOrEmpty(apiKey);
	}

	private static bool IsAuthInfoValid(NotificationCenterAuthorizationInfo? authInfo)
	{
		return authInfo != null && !string.IsNullOrEmpty(authInfo.ApiKey) &&
		       !string.IsNullOrEmpty(authInfo.AuthorizationToken);
	}
	
	private bool TryParseToken(string token, out JwtSecurityToken? parsedToken)
	{
		parsedToken = null;
		try
		{
			parsedToken = _tokenHandler.ReadJwtToken(token);
			return true;
		}
		catch (ArgumentException ex)
		{
			_logger.Error(ex, "Could not parse auth token");
			return false;
		}
	}

	private static IAsyncPolicy<NotificationCenterAuthorizationInfo> BuildRequestPolicy(
		RefreshTokenOptions refreshTokenSettings, NotificationCenterApiOptions notificationCenterApiOptions)
	{
		// Retries only exceptions that ExceptionHelper.IsApiException accepts, waiting a fixed
		// delay each time. For example, a count of 3 and 500 ms allows up to four attempts with
		// 1.5 s of waiting. It then adds a timeout from TokenHttpClientTimeoutInSeconds and a null
		// fallback, which IsAuthInfoValid rejects.
		return Policy.Handle<Exception>(ExceptionHelper.IsApiException)
			.WaitAndRetryAsync(notificationCenterApiOptions.NotificationCenterTokenRetryCount,
				_ => TimeSpan.FromMilliseconds(refreshTokenSettings.TokenHttpClientTimeoutBetweenRetriesInMilliseconds),
				(ex, time, retryCount, _) 
					=> _logger.Error(ex, $"Failed to execute request, retry: {retryCount}."))
			.WithTimeoutAsync(refreshTokenSettings.TokenHttpClientTimeoutInSeconds)
			.WithFallbackAsync(null as NotificationCenterAuthorizationInfo);
	}
}
