/*
 * Contract for the authentication hub client. It covers login by credentials or by hash,
 * two-factor verification, logout, token synchronization and renewal, token retrieval and password
 * change. Every call returns a FluentResults Result, so failures can come back as values rather
 * than return types.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Infrastructure.Features.Authentication.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
public interface IAuthenticationClient
{
    Task<Result<LoginResponse>> LoginWithCredentials(string username, string password);
    Task<Result<LoginResponse>> LoginWithHash(string authenticationHash);
    Task<Result<bool>> VerifyTwoFactorAuthentication(string authToken, string renewalToken, string code);
    Task<Result> Logout();
    /// <summary>
    /// Passes the auth token and the renew token together in a single call.
    /// </summary>
    Task<Result> SynchronizeTokens(string authToken, string renewToken);
    Task<Result<string>> RenewToken(string currentToken);
    Task<Result<string>> GetAuthToken();
    Task<Result<ChangePasswordResponse>> ChangePassword(string oldPassword, string newPassword);
}
