/*
 * Keeps the current token pair in memory, loading it lazily from token storage, and refreshes it
 * through a token client only when forced or when the access token nears expiry. GetTokens fills
 * the cache, and RefreshTokens calls it first. RefreshTokens then takes an async lock, so
 * concurrent refreshes run one at a time, and checks the expiry window inside that lock. Failures
 * during a refresh are logged and reported as a null result rather than thrown.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.API.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.API.Providers;

public partial class TokenProviderLegacy
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly AsyncLock _asyncLock;
    private readonly ITimeProvider _timeProvider;
    private readonly RefreshTokenOptions _refreshTokenOptions;
    private readonly JwtSecurityTokenHandler _tokenHandler;
    private readonly ITokenStorage _tokenStorage;
    /// <summary>
    /// Null until storage yields tokens, and it stays null if storage has none, so GetTokens asks
    /// storage again on each call until then.
    /// </summary>
    private Tokens _tokens;

    public TokenProviderLegacy(
        ITimeProvider timeProvider,
        RefreshTokenOptions refreshTokenOptions,
        ITokenStorage tokenStorage
    )
    {
        _asyncLock = new AsyncLock();
        _timeProvider = timeProvider;
        _refreshTokenOptions = refreshTokenOptions;
        _tokenStorage = tokenStorage;
        _tokenHandler = new JwtSecurityTokenHandler();
    }

    public bool HasTokens => _tokens != null;

    public async Task<Tokens> GetTokens()
    {
        if (!HasTokens)
        {
            var tokens = await _tokenStorage.GetTokens();
            if (tokens.HasValue)
            {
                _tokens = tokens.Value;
            }
        }

        return _tokens;
    }

    public async Task<TokenPair> RefreshTokens(
        TokenClient tokenClient,
        bool isForced,
        CancellationToken cancellationToken
    )
    {
        await GetTokens();
        if (!HasTokens)
        {
            return null;
        }

        using (await _asyncLock.LockAsync())
        {
            try
            {
                // A forced refresh skips the expiry check; otherwise a token still outside the
                // in-advance window yields null without contacting the server.
                if (!isForced && !IsRefreshInAdvanceNeeded())
                {
                    return null;
                }

                _logger.Info("Refreshing token ...");
                return await GetRenewedAccessTokenWithRetry(tokenClient, cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Exception on refreshing access token.");
            }
        }

        return null;
    }

    private bool TryParseToken(string token, out JwtSecurityToken parsedToken)
    {
        parsedToken = null;
        if (token == null)
        {
            return false;
        }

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

    private bool IsRefreshInAdvanceNeeded()
    {
        var refreshPeriod = new TimeSpan(0, _refreshTokenOptions.RefreshTokenInAdvancePeriodInMinutes, 0);
        // A missing or unreadable access token counts as needing a refresh.
        if (!TryParseToken(_tokens.AuthenticationToken, out var parsedToken))
        {
            return true;
        }

        // Example: with a 5-minute period and a token valid to 12:00 the cutoff is 11:55, and at
        // 11:56 UTC that is earlier, so a refresh is needed.
        return parsedToken.ValidTo.Subtract(refreshPeriod) < _timeProvider.NowUtc();
    }
}
