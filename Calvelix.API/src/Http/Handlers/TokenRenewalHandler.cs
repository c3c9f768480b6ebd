using System.Net;
using NLog;
using Calvelix.API.Options;
using Calvelix.API.Providers;
using Calvelix.API.Services;

namespace Calvelix.API.Http.Handlers;

/// <summary>
/// Renews the access token before a request when it is about to expire, and once more when the
/// API answers 401 Unauthorized, in which case the request is sent again with the renewed token.
/// The authentication handler below it sets the token on each send.
/// </summary>
public class TokenRenewalHandler : DelegatingHandler
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	private readonly ITokenProvider _tokenProvider;
	private readonly ITokenRefresher _tokenRefresher;
	private readonly ITokenRenewalEvaluator _tokenRenewalEvaluator;
	private readonly TimeSpan _refreshInAdvancePeriod;

	public TokenRenewalHandler(
		ITokenProvider tokenProvider,
		ITokenRefresher tokenRefresher,
		ITokenRenewalEvaluator tokenRenewalEvaluator,
		RefreshTokenOptions refreshTokenOptions)
	{
		_tokenProvider = tokenProvider;
		_tokenRefresher = tokenRefresher;
		_tokenRenewalEvaluator = tokenRenewalEvaluator;
		_refreshInAdvancePeriod = TimeSpan.FromMinutes(refreshTokenOptions.RefreshTokenInAdvancePeriodInMinutes);
	}

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		var token = await _tokenProvider.GetAuthenticationToken();
		// Without a token the request is anonymous and nothing can be renewed.
		if (string.IsNullOrEmpty(token))
		{
			return await base.SendAsync(request, cancellationToken);
		}

		if (_tokenRenewalEvaluator.IsTokenRefreshRequired(token, _refreshInAdvancePeriod))
		{
			await _tokenRefresher.RefreshTokens();
			token = await _tokenProvider.GetAuthenticationToken();
		}

		var response = await base.SendAsync(request, cancellationToken);
		// A request sent with a token set by its caller is not ours to renew.
		if (response.StatusCode != HttpStatusCode.Unauthorized || request.Headers.Authorization?.Parameter != token)
		{
			return response;
		}

		_logger.Info("Request was unauthorized, renewing the token.");
		await _tokenRefresher.RefreshTokens();
		var renewedToken = await _tokenProvider.GetAuthenticationToken();
		// The same token would be refused again, so the first answer stands.
		if (string.IsNullOrEmpty(renewedToken) || renewedToken == token)
		{
			return response;
		}

		response.Dispose();
		// The header of the first attempt carries the old token; the authentication handler sets the new one.
		request.Headers.Authorization = null;
		return await base.SendAsync(request, cancellationToken);
	}
}
