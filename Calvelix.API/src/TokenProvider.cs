/*
 * Keeps the current access and renew tokens in memory. It loads them lazily from settings storage
 * and follows the storage's change notifications. Refreshes are serialised by an async lock.
 * Unless forced, a refresh runs only when the access token cannot be parsed or is within the
 * configured advance window before expiry. A successful refresh replaces the in-memory tokens and
 * raises the renewed event. Raising the expiry event is left to callers through
 * InvokeTokensExpiredIfRequired.
 */
using System.IdentityModel.Tokens.Jwt;
using NLog;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.API;

public partial class TokenProvider : ITokenProvider
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	private readonly AsyncLock _asyncLock;
	private readonly Calvelix.Utilities.Timing.ITimeProvider _timeProvider;
	private readonly RefreshTokenSettings _refreshTokenSettings;
	private readonly JwtSecurityTokenHandler _tokenHandler;
	private readonly SettingsStorage _settings;

	/// <summary>
	/// Null until loaded from storage, set by a successful refresh, or overwritten by a storage
	/// change. HasTokens reads only this field.
	/// </summary>
	private Tokens _tokens;

	public bool HasTokens => _tokens is not null;

	public event EventHandler<AuthenticationTokenRenewEventArgs> OnAuthenticationTokenRenewed;

	public event EventHandler<AuthenticationTokenRenewFailEventArgs> OnAuthenticationTokensExpired;

	public TokenProvider(
		ITimeProvider timeProvider,
		RefreshTokenSettings refreshTokenSettings,
		SettingsStorage settings)
	{
		_asyncLock = new();
		_timeProvider = timeProvider;
		_refreshTokenSettings = refreshTokenSettings;
		_settings = settings;
		_tokenHandler = new();
		// Keeps the in-memory tokens in step with changes made through storage.
		_settings.TokensChanged += OnTokensChanged;
	}

	public async Task<Tokens> GetTokens()
	{
		// Storage is read only while nothing is cached. If storage has no token, this returns null
		// and retries storage on the next call.
		if (_tokens is null)
		{
			var tokensOption = await _settings.GetToken();
			if (tokensOption.HasValue)
				_tokens = tokensOption.Value;
		}

		return _tokens;
	}

	public async Task<TokenRefreshResult> RefreshTokens(
		TokenClient tokenClient,
		bool isForced,
		CancellationToken cancellationToken)
	{
		// With no tokens there is nothing to renew, so null is returned before the lock is taken.
		if (!HasTokens)
		{
			await GetTokens();
			if (!HasTokens)
				return null;
		}

		using (await _asyncLock.LockAsync())
		{
			try
			{
				// The check runs inside the lock. A caller that waited while another refreshed
				// therefore tests the new token and normally skips a second refresh.
				if (!isForced && !IsRefreshInAdvanceNeeded())
					return null;

				_logger.Info("Refreshing token ...");
				var result = await GetRenewedTokens(tokenClient, cancellationToken);
				InvokeTokenRenewedIfRequired(result);
				return result;
			}
			catch (Exception ex)
			{
				// Any exception, including cancellation, is logged and swallowed. The method then
				// returns null, like the paths that skip refreshing.
				_logger.Error(ex, "Exception on refreshing access token.");
			}
		}

		return null;
	}

	public void InvokeTokensExpiredIfRequired(TokenRefreshResult tokenRefreshResult)
	{
		// Null results, from missing tokens, a skipped refresh or an exception, never raise
		// expiry.
		if (tokenRefreshResult is not null && tokenRefreshResult.IsLogoutRequired)
			OnAuthenticationTokensExpired?.Invoke(this, new(tokenRefreshResult.ErrorStatusCode));
	}

	public bool TryParseToken(string token, out JwtSecurityToken parsedToken)
	{
		// A null or unreadable token gives false with parsedToken null. ReadJwtToken only decodes
		// the token and checks neither signature nor lifetime.
		parsedToken = null;
		if (token is null)
			return false;

		try
		{
			parsedToken = _tokenHandler.ReadJwtToken(token);
			return true;
		}
		catch
		{
			_logger.Error("Could not parse access token");
			return false;
		}
	}

	private async Task<TokenRefreshResult> GetRenewedTokens(TokenClient tokenClient, CancellationToken cancellationToken)
	{
		var result = await GetRenewedAccessTokenWithRetry(tokenClient, cancellationToken);
		if (!result.IsSuccess)
		{
			_logger.Error($"Access token renewal failed. Error: {result.Error}");
			return result;
		}

		// Parsing here only feeds the log. The result is returned whether or not the access token
		// parses.
		if (TryParseToken(result.TokenPair.AccessToken, out var validToken))
		{
			_logger.Info(
				$"Token renewal was successful. ValidFrom: {validToken?.ValidFrom}, ValidTo: {validToken?.ValidTo}");
		}

		return result;
	}

	private void InvokeTokenRenewedIfRequired(TokenRefreshResult tokenRefreshResult)
	{
		if (!tokenRefreshResult.IsSuccess)
			return;

		// The Tokens constructor takes the renew token first, while AuthenticationTokenPair takes
		// the access token first.
		_tokens = new(tokenRefreshResult.TokenPair.RenewToken, tokenRefreshResult.TokenPair.AccessToken);
		var authTokenPair = new AuthenticationTokenPair(
			tokenRefreshResult.TokenPair.AccessToken,
			tokenRefreshResult.TokenPair.RenewToken);
		OnAuthenticationTokenRenewed?.Invoke(this, new(authTokenPair));
	}

	private bool IsRefreshInAdvanceNeeded()
	{
		var refreshInAdvance = new TimeSpan(0, _refreshTokenSettings.RefreshTokenInAdvancePeriodInMinutes, 0);
		if (!TryParseToken(_tokens.AuthenticationToken, out var parsedToken))
			return true;

		// Example: with a period of 5 and ValidTo 12:00 UTC, this is true once now passes 11:55. A
		// token that cannot be parsed always counts as needing refresh.
		return parsedToken.ValidTo.Subtract(refreshInAdvance) < _timeProvider.NowUtc();
	}

	private void OnTokensChanged(object sender, Tokens tokens)
	{
		// A null here makes HasTokens false, so the next GetTokens call reloads from storage.
		_tokens = tokens;
	}
}
