/*
 * Declares login either by credentials or by an authentication hash, each returning a
 * FluentResults Result that holds the User, along with logout, user lookup and a two-factor check.
 */
using FluentResults;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Authentication;

public interface IUserAuthenticationManager
{
    public Task<Result<User>> Login(LoginCredentials loginCredentials);
    public Task<Result<User>> Login(string authenticationHash);
    public Task<Option<User>> GetUserDetails();
    public Task Logout();
    public Task<User> FetchUserDataFromApi(); 
    /// <summary>
    /// The CancellationToken is optional and defaults to none.
    /// </summary>
    public Task<string> GetAuthorizationHash(CancellationToken cancellationToken = default);
    public Task<bool> VerifyTwoFactorAuthentication(Tokens tokens, string code);
}
