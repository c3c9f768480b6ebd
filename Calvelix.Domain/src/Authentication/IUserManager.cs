/*
 * Declares the user session API. Unlike IUserAuthenticationManager, its Login overloads return a
 * bare Result, and the user is read through GetCurrentUser or GetUserDetails.
 */
using FluentResults;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Authentication;

public interface IUserManager
{
    public Task<string> GetUserId();
    bool IsUserLoggedIn();
    /// <summary>
    /// isAppStart defaults to false.
    /// </summary>
    public Task<Option<User>> GetUserDetails(bool isAppStart = false);
    public Task<Result> Login(LoginCredentials credentials);
    public Task<Result> Login(string authenticationHash);
    public Task Logout();
    public Task<bool> VerifyTwoFactorAuthentication(Tokens tokens, string code);
    public Task<User> RefreshCurrentUser();
    Task<User> GetCurrentUser();
    string GetLastAttemptedUsername();
}
