/*
 * Stores the auth and renew token pair: written together, read jointly or singly, deleted
 * together.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

public interface IAuthenticationDataRepository
{
    Task UpdateTokens(string authToken, string renewToken);
    Task<AuthenticationData> GetAuthData();
    Task<string> GetAuthToken();
    Task<string> GetRenewToken();
    Task DeleteAuthData();
}
