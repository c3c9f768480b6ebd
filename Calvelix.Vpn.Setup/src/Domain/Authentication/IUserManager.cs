/*
 * Declares the user session contract: login by credentials or hash, logout, two-factor checks and
 * current-user access, with events for authentication and logout. Its Login overloads return a
 * plain Result, unlike the User-bearing Result in IUserAuthenticationManager.
 */
using Calvelix.Domain.Functional;
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Authentication
{
    public interface IUserManager
    {
        string UserId { get; }

        event EventHandler<UserEventArgs> UserIsAuthenticated;

        event EventHandler UserLoggedOut;

        bool IsUserLoggedIn();

        Task<Option<User>> LoginPreviousUser();

        Task<Result> Login(LoginCredentials credentials);

        Task<Result> Login(string authenticationHash);

        Task Logout();

        Task<bool> VerifyTwoFactorAuthentication(string code);

        Task<User> RefreshCurrentUser();

        Task<User> GetCurrentUser();

        string GetLastAttemptedUsername();
    }
}
