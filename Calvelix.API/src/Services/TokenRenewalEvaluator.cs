/*
 * Decides whether a token must be renewed by parsing it and comparing its expiry, moved earlier by
 * the given period, against the current UTC time.
 */
using System;
using Microsoft.IdentityModel.Tokens;
using NLog;
using Calvelix.API.Parsers;
using Calvelix.Utilities.Timing;

namespace Calvelix.API.Services;

public class TokenRenewalEvaluator : ITokenRenewalEvaluator
{
    private readonly ITokenParser _tokenParser;
    private readonly ITimeProvider _timeProvider;
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public TokenRenewalEvaluator(ITokenParser tokenParser, ITimeProvider timeProvider) 
    {
        _tokenParser = tokenParser;
        _timeProvider = timeProvider;
    }

    public bool IsTokenRefreshRequired(string token, TimeSpan refreshTokenInAdvancePeriod)
    {
        // A token that cannot be parsed, or parses to null, always requires renewal.
        if (!_tokenParser.TryParseToken(token, out var parsedToken) || parsedToken is null)
        {
            _logger.Info($"Renewal is required: current token is invalid");
            return true;
        }
        
        // Example: a 10-minute period with ValidTo at 12:00 gives 11:50, and at exactly 11:50 the
        // <= makes renewal required.
        if (parsedToken.ValidTo.Subtract(refreshTokenInAdvancePeriod) <= _timeProvider.NowUtc())
        {
            _logger.Info($"Renewal is required: current token is expired");
            return true;
        }

        return false;
    }
}
