/*
 * Reads the stored auth data and gives back both tokens as an Option, with a null Tokens inside
 * when the data or either token is missing.
 */
using System.Threading.Tasks;
using Calvelix.API.Models;
using Calvelix.API.Providers;
using Calvelix.Utilities.Functional;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

namespace Calvelix.Service.Features.Authentication.Storages;

public class TokenStorage : ITokenStorage
{
    private readonly IAuthenticationDataRepository _authDataRepository;

    public TokenStorage(IAuthenticationDataRepository authDataRepository)
    {
        _authDataRepository = authDataRepository;
    }

    public async Task<Option<Tokens>> GetTokens()
    {
        var authData = await _authDataRepository.GetAuthData();
        var tokens = MapToTokens(authData?.RenewToken, authData?.AuthToken);

        return Option<Tokens>.Some(tokens);
    }
    
    private static Tokens MapToTokens(string? renewToken, string? authToken)
    {
        // The null-conditional reads above make both arguments null when no auth data is stored.
        if(renewToken is null || authToken is null)
            return null;

        return new Tokens(renewToken!, authToken!);
    }
}
