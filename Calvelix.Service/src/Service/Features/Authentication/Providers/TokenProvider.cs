/*
 * Supplies the current authentication token to API code by reading the token storage, returning
 * null when nothing is stored.
 */
using Calvelix.API.Providers;
using Calvelix.Utilities.Functional;

namespace Calvelix.Service.Features.Authentication.Providers;

public class TokenProvider : ITokenProvider
{
    private readonly ITokenStorage _tokenStorage;

    public TokenProvider(ITokenStorage tokenStorage)
    {
        _tokenStorage = tokenStorage;
    }

    public async Task<string?> GetAuthenticationToken()
    {
        Option<API.Models.Tokens> tokens = await _tokenStorage.GetTokens();

        // An empty Option yields null instead of touching Value.
        return tokens.HasValue ? tokens.Value.AuthenticationToken : null;
    }
}
